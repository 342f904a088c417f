/*
 * Base class for the view models: it stores the navigation and analytics services passed to the
 * constructor and exposes them read-only. It also provides a bindable title and busy flag.
 * ChangeObservableProperty assigns a backing field and raises a change notification only when the
 * value actually differs; derived classes route their own property setters through it.
 */
using GalaSoft.MvvmLight;
using elbero.Core.Common;
using elbero.Core.Models;
using elbero.Core.Services;
using elbero.Core.Services.Sqlite;
using System.Diagnostics.CodeAnalysis;
using XamarinFormsLibrary.Common;
using System.Runtime.CompilerServices;
using System;

namespace elbero.Core.ViewModels
{
    public class BaseViewModel : ViewModelBase
    {
        private readonly NavigationService _navigation;
        private readonly AnalyticsService _analytics;

        private bool _isBusy;
        private string _navigationBarTitle;

        public BaseViewModel(NavigationService navigation, AnalyticsService analytics)
        {
            _navigation = navigation;
            _analytics = analytics;

            // Every new view model starts out reporting busy, and it stays that way until some
            // caller sets IsBusy to false.
            IsBusy = true;
        }

        public NavigationService Navigation
        {
            get
            {
                return _navigation;
            }
        }

        public AnalyticsService Analytics
        {
            get
            {
                return _analytics;
            }
        }

        public string NavigationBarTitle
        {
            get { return _navigationBarTitle; }
            set { ChangeObservableProperty(ref _navigationBarTitle, value); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { ChangeObservableProperty(ref _isBusy, value); }
        }

        protected void ChangeObservableProperty<T>(ref T previous, T value, [CallerMemberName]string propertyName = null)
        {
            // The two clauses cover nulls on either side. Null to null is no change. Null to "a"
            // passes the first clause, and "a" to null passes the second. Setting IsBusy to true
            // when it is already true raises no event.
            if ((value != null && !value.Equals(previous)) || (previous != null && !previous.Equals(value)))
            {
                previous = value;
                RaisePropertyChanged(propertyName);
            }
        }
    }
}
