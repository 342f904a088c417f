/*
 * Tracks whether the device has a last known location. The constructor starts an asynchronous
 * check, so IsLocationAvailable reads false until that check finishes. It becomes true when
 * Geolocation returns a location, and stays false on a null result or an error.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using XamarinFormsLibrary.Common;
using Xamarin.Forms;

namespace XamarinFormsLibrary.Services
{
    public class GpsService : ObservableClass
    {
        private bool? _isLocationAvailable;
        public bool IsLocationAvailable
        {
            get
            {
                return _isLocationAvailable.GetValueOrDefault();
            }
            private set
            {
                _isLocationAvailable = value;

                if (!_isLocationAvailable.HasValue)
                    Actualize();
            }
        }
        
        public GpsService()
        {
            Actualize();
        }

        /// <summary>
        /// Runs as async void: the constructor does not wait for it, and exceptions are logged here
        /// instead of being thrown.
        /// </summary>
        private async void Actualize()
        {
            try
            {
                var loc = await Xamarin.Essentials.Geolocation.GetLastKnownLocationAsync();

                IsLocationAvailable = loc != null;
            }
            catch (Exception exception)
            {
                LogService.WriteLine(exception);
                IsLocationAvailable = false;
                //ошибка геолокации
            }
        }
    }
}
