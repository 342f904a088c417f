/*
 * Runs the start-up load behind the splash screen and then hands over to the menu. The init
 * command marks itself busy, awaits LoadData, shows the menu and clears the busy flag. LoadData
 * fetches the exam URL, asks the web service for question updates using the stored question date,
 * and writes any questions into the SQLite database. It then downloads the recommendations and
 * keeps their date, a new-content flag, their JSON and the disclaimer in AppSettings.
 */
using elbero.Core.Common;
using elbero.Core.Services;
using elbero.Services.Sevices;
using System;
using System.Threading.Tasks;
using elbero.Services.Responses;
using elbero.Core.Services.Sqlite;
using elbero.Core.Helpers;
using System.Globalization;
using XamarinFormsLibrary.Common;

namespace elbero.Core.ViewModels
{
    public class SplashViewModel : BaseViewModel
    {
        #region Atributos
        protected readonly AppWebService _webService;
        private readonly ISqliteService _sqliteService;
        private int Version { get; set; }
        #endregion

        #region Constructor
        public SplashViewModel(AppWebService services, NavigationService navigation, ISqliteService sqliteService, AnalyticsService analytics)
            : base(navigation, analytics)
        {
            _webService = services;
            _sqliteService = sqliteService;
        }
        #endregion

        #region Command
        private BussyCommand _initCommand;
        public BussyCommand InitCommand
        {
            get
            {
                return BussyCommand.CreateOrGet(ref _initCommand, () =>
                {
                    InitCommandExecute();
                });
            }
        }

        private async void InitCommandExecute()
        {
            // The busy flag covers both the whole load and the switch to the menu.
            _initCommand.IsBussy = true;

            await LoadData();

            //Lanzamos la navegación
            Navigation.ShowMenu();

            _initCommand.IsBussy = false;
        }
        #endregion
        #region Metodos privados

        /// <summary>
        /// Carga de datos necesarios para el funcionamiento de la app
        /// </summary>
        /// <returns></returns>
        private async Task<bool> LoadData()
        {
            await _webService.GetUrlExamen();

            // Sends the last saved question-update date to the service.
            var updateQuestions = await _webService.GetElbeRo(AppSettings.GetStringProperty("FECHA_MODIFICACION_PREGUNTAS"));
            // Nothing is written when the response or its value is null, or when the mapped test
            // has no questions; a null list counts as none because null > 0 is false.
            if (updateQuestions?.Value != null)
            {
                var prueba = Mapper.PruebaToEntity(updateQuestions.Value);
                if (prueba.Preguntas?.Count > 0)
                {
                    // The yyyyMMdd date is saved only after the database update completes, so an
                    // update that throws leaves the old date for the next launch; the
                    // recommendations date below uses a different format.
                    await _sqliteService.CreateOrUpdateDataBase(prueba);

                    //Guardar fecha de modificación
                    AppSettings.SaveProperty(DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture), "FECHA_MODIFICACION_PREGUNTAS");
                }
            }            

            var updateRecomendaciones = await _webService.GetRecomendaciones();
            if (updateRecomendaciones != null)
            {
                var recomendacionFile = Mapper.RecomendacionRequestToRecomendacion(updateRecomendaciones);               
                //Mirar si hay recomendaciones nuevas respecto a la version que haya en local
                var fechaGuardada = AppSettings.GetStringProperty("FECHA_MODIFICACION_RECOMENDACIONES");
                // The stored recommendations date is the dd/MM/yyyy text written below; ParseExact
                // throws if the saved value has any other form.
                if (!string.IsNullOrEmpty(fechaGuardada))
                {                  
                    DateTime fileDate = DateTime.ParseExact(fechaGuardada, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                    // CompareTo is negative only when the stored date is earlier than the file's,
                    // so an equal or older file leaves the date and the new-content flag
                    // unchanged.
                    int comparacion = fileDate.CompareTo(recomendacionFile.FechaModificacion);
                    //Si la fecha de new es mayor a la actual
                    if (comparacion < 0)
                    {
                        var date = recomendacionFile.FechaModificacion;
                        //Guardamos la nueva fecha
                        AppSettings.SaveProperty(date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), "FECHA_MODIFICACION_RECOMENDACIONES");
                        //Guardamos que hay nuevas recomendaciones
                        AppSettings.SaveProperty("true", "NUEVAS_RECOMENDACIONES");
                    }
                }
                else
                {
                    // With no date stored yet, any downloaded file counts as new.
                    var date = recomendacionFile.FechaModificacion;
                    //Guardamos la nueva fecha
                    AppSettings.SaveProperty(date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), "FECHA_MODIFICACION_RECOMENDACIONES");
                    //Guardamos que hay nuevas recomendaciones
                    AppSettings.SaveProperty("true", "NUEVAS_RECOMENDACIONES");
                }
                //Guardamos el json nuevo
                AppSettings.SaveProperty(Mapper.RecomendacionFileToJson(recomendacionFile), "RECOMENDACIONES_JSON");
                // The JSON and disclaimer are refreshed on every download that returns a response,
                // whether or not its date was newer.
                AppSettings.Disclaimer = recomendacionFile.Disclaimer;           
            }

            // Always returns true; failures surface only as exceptions from the awaited calls.
            return true;
        }
        #endregion
    }
}
