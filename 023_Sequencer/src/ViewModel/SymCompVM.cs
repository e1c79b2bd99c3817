/*
 * Groups the current and voltage parts of one SymComp block, each wrapped in a SymCompIorUVM when
 * the model has that part. LoadFromModel builds the parts and collects their phase channel view
 * models into Channels, current first, then voltage. It also subscribes this object's OnChanged to
 * each part, so a recompute in either one is passed on from here.
 */
using System.Collections.Generic;
using Sequencer.Model;
using RetBase.Log;

namespace Sequencer.ViewModel
{
    /// <summary>
    /// виртуальная модель одного блока симметричных составляющих.
    /// </summary>
    public class SymCompVM : BaseVM
    {
        /// <summary>
        /// Shared with the Channels property: LoadFromModel assigns the list through Channels and
        /// then fills it through this field, so the notification fires while the list is still
        /// empty.
        /// </summary>
        public List<AnalogChannelVM> _channels;

        SymComp _mdl;

        public SymCompVM()
        {
            // Both parts start null, so CompsIU gives two null entries until LoadFromModel runs.
            CompI = null;
            CompU = null;
        }

        /// <summary>
        /// Модель.
        /// </summary>
        public SymComp Mdl
        {
            get { return _mdl; }
            set
            {
                if (_mdl != value)
                {
                    _mdl = value;
                    RaisePropertyChanged("Mdl");
                }
            }
        }

        /// <summary>
        /// Модель (get-only).
        /// </summary>
        public SymComp GetMdl
        {
            get { return _mdl; }           
        }

        /// <summary>
        /// Модель симметричных составляющих.
        /// </summary>
        SymCompIorUVM CompI
        {
            get;
            set;
        }

        /// <summary>
        /// Модель симметричных составляющих.
        /// </summary>
        SymCompIorUVM CompU
        {
            get;
            set;
        }

        /// <summary>
        /// Составляющие I или U.
        /// </summary>
        public List<SymCompIorUVM> CompsIU
        {
            // A new two-item list on every read, current first; an absent part appears as null, so
            // callers must skip null entries.
            get { return new List<SymCompIorUVM>{CompI, CompU}; }
        }

        /// <summary>
        /// Каналы данного блока симметричных составляющих.
        /// </summary>
        public List<AnalogChannelVM> Channels
        {
            get { return _channels; }
            set
            {
                if (_channels != value)
                {
                    _channels = value;
                    RaisePropertyChanged("Channels");
                }
            }
        }

        /// <summary>
        /// загрузаем в VM из Model.
        /// </summary>
        /// <param name="mdl">Модель.</param>
        public void LoadFromModel(SymComp mdl)
        {
            _mdl = mdl;
            Channels = new List<AnalogChannelVM>();

            // A missing part in the model clears any part loaded earlier on this instance.
            if (mdl.CompI == null)
                CompI = null;
            else
            {
                CompI = new SymCompIorUVM();
                if (CompI != null)
                {
                    CompI.LoadFromModel(mdl.CompI);
                    // Current channels are added before voltage channels, which fixes the order of
                    // Channels.
                    if (CompI.Channels != null && CompI.Channels.Count > 0)                   
                        _channels.AddRange(CompI.Channels);
                    // Subscribed after loading, so changes raised while the part is being built
                    // are not passed on.
                    CompI.Changed += OnChanged;
                }
            }

            if (mdl.CompU == null)
                CompU = null;
            else    
            {
                CompU = new SymCompIorUVM();
                if (CompU != null)
                {
                    CompU.LoadFromModel(mdl.CompU);
                    if (CompU.Channels != null && CompU.Channels.Count > 0)
                        _channels.AddRange(CompU.Channels);
                    CompU.Changed += OnChanged;
                }
            }
        }
    }
}
