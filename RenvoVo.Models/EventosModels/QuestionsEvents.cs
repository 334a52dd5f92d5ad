/*
 * Questionnaire of an event and one of its questions, held by the events view; no members are
 * used yet.
 */
namespace RenvoVo.Models.EventosModels
{
    public class QuestionsEvents
    {
    }

    public class QuestionClass
    {
    }
}
