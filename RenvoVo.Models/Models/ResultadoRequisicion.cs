/*
 * Holds a requisition number both as text and as a decimal.
 */
namespace RenvoVo.Models.Models
{
    public class ResultadoRequisicion
    {
        public string REQUIstr { get; set; }
        public decimal REQUI { get; set; }
    }
}
