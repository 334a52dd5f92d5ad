/*
 * Generic catalog entry pairing a numeric id with a key and description.
 */
namespace RenvoVo.Models.Models
{
    public class CatGeneral
    {
        public int Id_Cat_General { get; set; }

        public string Clave_Cat_General { get; set; }

        public string Descr_Cat_General  { get; set; }
    }
}
