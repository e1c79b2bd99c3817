/*
 * Backs the binary outputs tab by exposing the model's virtual digital outputs.
 */
using System.Collections.Generic;
using QuaneDor.Info;

namespace DranoVan.RetomConfig.ViewModel
{
    /// <summary>
    /// ViewModel Tab дискретные выходы
    /// </summary>
    public class BinaryOutputsViewModel : ChanelsBaseViewModel<VirtualDigitalOutputInfo>
    {
        #region Construction

        public BinaryOutputsViewModel()
            : base()
        {
        }

        #endregion Construction

        #region Implementation

        private static List<DigitalOutputInfo> _emptyList = new List<DigitalOutputInfo>();

        public override QuaneDor.Info.Base.IInfo InfoModel
        {
            get { return base.InfoModel; }
        }

        /// <summary>
        /// Returns the model's virtual outputs, or a shared static empty list while no model is
        /// loaded, so bindings never get null.
        /// </summary>
        public IList<DigitalOutputInfo> Items
        {
            get
            {
                if (_retominfomodel != null)
                    return _retominfomodel.VirtualDigitalOutputs;
                return _emptyList;
            }
        }

        #endregion Implementation
    }
}
