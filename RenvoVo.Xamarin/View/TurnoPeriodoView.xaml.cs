/*
 * One shift card of the shift lookup: category, date and hours, and the shift's changes listed
 * below them when it has any.
 */
using Xamarin.Forms;

namespace RenvoVo.Xamarin.View
{
    public partial class TurnoPeriodoView : ContentView
    {
        public TurnoPeriodoView()
        {
            InitializeComponent();
        }
    }
}
