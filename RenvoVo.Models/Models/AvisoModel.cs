/*
 * Carries a notice's content text and background color as plain strings.
 */
namespace RenvoVo.Models.Models
{
    public class AvisoModel
    {
        public AvisoModel() { }

        public string Contenido{ get; set; }
                       

        public string BackgroundColor{ get; set; }

    
    
    }



}
