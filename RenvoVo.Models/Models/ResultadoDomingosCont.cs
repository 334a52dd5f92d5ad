/*
 * Editable per-skill row: MaxDomingos raises a change notification and marks the row as edited
 * when its value changes, and AllowEdit is true when Is_Admin or Is_Nomb is set.
 */
namespace RenvoVo.Models.Models
{
    public class ResultadoDomingosCont : ViewModelBase
    {
        public string IdHabilidad { get; set; }
        public string DescrHabilidad { get; set; }
        private byte _maxDomingos;
        public byte MaxDomingos
        {
            get { return _maxDomingos; }
            set
            {
                if (_maxDomingos != value)
                {
                    _maxDomingos = value;
                    // Nothing here clears Editado, so it stays true even if the value is set back
                    // to the original.
                    Editado = true;
                    OnPropertyChanged("MaxDomingos");
                }
            }
        }
        public bool Editado { get; set; }
        public bool Is_Admin { get; set; }
        public bool Is_Nomb { get; set; }
        public bool AllowEdit { get { return Is_Admin || Is_Nomb; } }
        public string NIP { get; set; }
    }
}
