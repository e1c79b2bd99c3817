/*
 * Declares a view model class whose constructor does nothing.
 */
namespace DiagramsOscilograms.WPF_INTERFACE {
    class ViewModel {
        public ViewModel() {
        }
    }
}
