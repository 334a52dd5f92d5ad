/*
 * Checks model rules on plain objects without the app or the stub API. This class has no
 * Collection attribute, so it needs no fixture and shares no state.
 */
using System.Collections.Generic;
using RenvoVo.Models.Models;
using Xunit;

namespace RenvoVo.Tests
{
    public class ModelRulesTests
    {
        /// <summary>
        /// Setting EsRestrictiva to its current value false leaves Editado false and raises no
        /// event. Setting it to true does both, naming only EsRestrictiva. The expected text needs
        /// id 5 written as 05 and the description's outer spaces dropped.
        /// </summary>
        [Fact]
        public void RuleMarkedEditedOnlyOnRealChangeAndNamedWithPaddedId()
        {
            var regla = new ConfigReglaNombramiento { IdRegla = 5, DescripcionRegla = " Max " };
            var raised = new List<string>();
            regla.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            regla.EsRestrictiva = false;
            Assert.False(regla.Editado);
            Assert.Empty(raised);

            regla.EsRestrictiva = true;
            Assert.True(regla.Editado);
            Assert.Equal(new[] { "EsRestrictiva" }, raised);
            Assert.Equal("Regla 05 Max", regla.ReglaToString);
        }

        /// <summary>
        /// Is_Nomb alone makes a row editable, while a default row is not. MaxDomingos set to 0,
        /// the default, is not an edit; 3 is.
        /// </summary>
        [Fact]
        public void SkillLimitEditableByEitherRoleAndMarkedEditedOnChange()
        {
            var fila = new ResultadoDomingosCont { Is_Nomb = true };
            Assert.True(fila.AllowEdit);
            Assert.False(new ResultadoDomingosCont().AllowEdit);

            fila.MaxDomingos = 0;
            Assert.False(fila.Editado);
            fila.MaxDomingos = 3;
            Assert.True(fila.Editado);
        }

        /// <summary>
        /// A whitespace-only URL counts as no link, a missing send time gives an empty HoraEnvio,
        /// and the true constructor argument marks the message as new.
        /// </summary>
        [Fact]
        public void NotificationLinkAndSendTimeFollowTheirValues()
        {
            Assert.False(new MensajeNotificacion { Hyperlink_Url = "  " }.Hyperlink);
            Assert.True(new MensajeNotificacion { Hyperlink_Url = "http://localhost/" }.Hyperlink);
            Assert.Equal("", new MensajeNotificacion().HoraEnvio);
            Assert.True(new MensajeNotificacion(true).IsNew);
        }

        /// <summary>
        /// A null or empty Reprogramacion list shows no rescheduling; one entry is enough to show
        /// it.
        /// </summary>
        [Fact]
        public void ShiftShowsReschedulingOnlyWithEntries()
        {
            Assert.False(new TurnosPeriodo().TieneReprogramacion);
            Assert.False(new TurnosPeriodo { Reprogramacion = new List<TurnoReprogramacion>() }.TieneReprogramacion);
            Assert.True(new TurnosPeriodo { Reprogramacion = new List<TurnoReprogramacion> { new TurnoReprogramacion() } }.TieneReprogramacion);
        }
    }
}
