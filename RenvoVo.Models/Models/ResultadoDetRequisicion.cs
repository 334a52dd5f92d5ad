/*
 * Requisition detail result with descriptions, permission and shift flags, an IMEI, and Is_Admin
 * and Is_Nomb flags.
 */
using System;

namespace RenvoVo.Models.Models
{
    public class ResultadoDetRequisicion
    {
        public decimal REQUI { get; set; }
        public string CC_DESCRIPCION { get; set; }
        public string EQUI_DESCRIPCION { get; set; }
        public string MO_DESCRIPCION { get; set; }
        public bool IVR_DISABLE { get; set; }
        public bool CDA_OUT_PERMIT { get; set; }
        /// <summary>
        /// Int16, so the hours range from -32768 to 32767.
        /// </summary>
        public Int16 CDA_OUT_HRS { get; set; }
        public bool JORNADA_LARGA { get; set; }
        public bool Is_Admin { get; set; }
        public bool Is_Nomb { get; set; }
        public string IMEI { get; set; }
    }
}
