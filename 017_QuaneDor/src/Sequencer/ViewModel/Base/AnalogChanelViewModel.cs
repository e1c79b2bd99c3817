/*
 * Declares an internal view-model type with only an empty constructor.
 */
namespace QuaneDor.Sequencer.ViewModel.Base
{
  class AnalogChanelViewModel
  {
    public AnalogChanelViewModel()
    {

    }
  }
}
