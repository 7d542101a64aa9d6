/*
 * Backs a popup where the user picks an incident from a list and writes an observation. InitAsync
 * loads the incidents from the web service and keeps only those with a description. It then reads
 * the navigation data to preselect an incident by Id and to prefill the observation. Accepting
 * sends the selection and the observation through MessagingCenter and closes the popup, while
 * cancelling only closes it.
 */
using Rendara.XamarinNavigationServiceBase;
using Rendara.XamarinViewModels;
using RegistroSesion.Helpers;
using RegistroSesion.Models;
using RegistroSesion.Resources;
using RegistroSesion.Services.WebService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using Rendara.XamarinViewModelsBase;

namespace RegistroSesion.ViewModels.Incidencias
{
    public class IncidenciasViewModel : ViewModelBase
    {
        private List<IncidenciasSesiones> _incidencias;
        private IncidenciasSesiones _incidenciaSelected;
        private string _observacion;
        /// <summary>
        /// This is resolved once from the service locator and is used only to load the incident
        /// list.
        /// </summary>
        private readonly IWebService _webService;

        public IncidenciasViewModel() : base()
        {
            _webService = Locator.Instance.Resolve<IWebService>();
        }

        public List<IncidenciasSesiones> Incidencias
        {
            get => _incidencias;
            set
            {
                _incidencias = value;
                OnPropertyChanged("Incidencias");
            }
        }

        public IncidenciasSesiones IncidenciasSelected
        {
            get => _incidenciaSelected;
            set
            {
                _incidenciaSelected = value;
                OnPropertyChanged("IncidenciasSelected");
            }
        }

        public string Observacion
        {
            get => _observacion;
            set
            {
                _observacion = value;
                OnPropertyChanged("Observacion");
            }
        }

        public ICommand AceptCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public ICommand IncidenciaDeleteCommand { get; set; }

        protected override void CreateCommands()
        {
            base.CreateCommands();

            AceptCommand = new AsyncCommand(async () => await AceptExecute());
            CancelCommand = new AsyncCommand(async () => await CancelExecute());
            IncidenciaDeleteCommand = new Command(IncidenciaDeleteCommandExecute);
        }

        private void IncidenciaDeleteCommandExecute()
        {
            // This clears only the selection; the list and the observation stay as they are.
            IncidenciasSelected = null;
        }

        private async Task CancelExecute()
        {
            await PopupNavigation.Instance.PopAsync();
        }

        private async Task AceptExecute()
        {
            // Receivers get the selected incident, which may be null, at index 0 and the
            // observation text at index 1.
            var param = new CustomParam
            {
                ParamName = MessageNames.ACEPT_INCIDENT,
                Params = new object[] { IncidenciasSelected, Observacion }
            };

            // When Mensaje is set and its text is not empty, that text is used as the message
            // name; otherwise the default ACEPT_INCIDENT name is used.
            if (this.Mensaje != null && !string.IsNullOrEmpty(this.Mensaje.ToString()))
            {
                MessagingCenter.Send(this, this.Mensaje.ToString(), param);
            }
            else
            {
                MessagingCenter.Send(this, MessageNames.ACEPT_INCIDENT, param);
            }

            // The popup closes after the message is sent, whichever name was used.
            await PopupNavigation.Instance.PopAsync();
        }

        public override async Task InitAsync(object navigationData, object parameter, string mensaje)
        {
            try
            {
                this.InitOcupado(AppResource.Cargando);
                await base.InitAsync(navigationData, parameter, mensaje);

                var incidencias = await _webService.GetIncidencias();
                // Incidents whose Descripcion is null or empty are left out of the list; a null
                // response leaves Incidencias null.
                this.Incidencias = incidencias?.Where(i => !string.IsNullOrEmpty(i.Descripcion)).ToList();

                // This runs after Incidencias is filled, because the preselection is looked up in
                // that list. Any exception it throws, such as ArgumentException for unexpected
                // navigation data, is caught below and logged, which leaves the list loaded with
                // nothing preselected.
                ProcessNavigationData(navigationData);
                await base.InitAsync(navigationData, parameter, mensaje);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the view model keeps whatever state was
                // set before the failure.
                GlobalValues.LOG.WriteLogErr(typeof(IncidenciasViewModel).ToString(), "InitAsync", ex);
            }
            finally
            {
                this.FinishOcupado();
            }
        }

        /// <summary>
        /// This overload follows the same loading path as the one above, for callers that pass only
        /// navigation data.
        /// </summary>
        public override async Task InitAsync(object navigationData)
        {
            try
            {
                this.InitOcupado(AppResource.Cargando);
                await base.InitAsync(navigationData);
                var incidencias = await _webService.GetIncidencias();
                this.Incidencias = incidencias?.Where(i => !string.IsNullOrEmpty(i.Descripcion)).ToList();

                ProcessNavigationData(navigationData);
                await base.InitAsync(navigationData);
            }
            catch (Exception ex)
            {
                GlobalValues.LOG.WriteLogErr(typeof(IncidenciasViewModel).ToString(), "InitAsync", ex);
            }
            finally
            {
                this.FinishOcupado();
            }
        }

        private void ProcessNavigationData(object param)
        {
            var customParam = param as CustomParam;

            if (customParam == null)
                throw new ArgumentException();

            // The expected input is a CustomParam named INCIDENT_REGISTER whose Params is an
            // object array holding the incident Id and then the observation.
            if (!(customParam.Params is object[]) || customParam.ParamName != ParamNames.INCIDENT_REGISTER)
                throw new ArgumentException();

            var registroData = customParam.Params as object[];

            // A value at index 1 that is not a string leaves Observacion unchanged.
            if (registroData[1] is string)
            {
                Observacion = registroData[1].ToString();
            }

            var idIncidencia = registroData[0];

            // For example, Params { 5, "texto" } sets Observacion to "texto" and selects the
            // incident with Id 5. If no incident has that Id, the selection becomes null. An Id
            // that is not an int, or an empty list, leaves the selection unchanged.
            if (idIncidencia is int)
            {
                int id = (int)idIncidencia;
                if (Incidencias?.Any() == true)
                {
                    IncidenciasSelected = Incidencias.FirstOrDefault(i => i.Id == id);
                }
            }
        }
    }
}
