/*
 * An on/off state kept as a resource, so views can bind to Checked and follow its changes.
 */
namespace XamarinFormsLibrary.Common
{
    public class SwhitchState : ObservableClass
    {
        bool _checked;

        public bool Checked
        {
            get => _checked;
            set => ChangeObservableProperty(ref _checked, value);
        }
    }
}
