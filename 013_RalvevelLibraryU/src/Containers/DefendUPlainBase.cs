/*
 * Provides the shared template for the plain protection containers, which DefendUPlainPhase and
 * DefendUPlainRP extend. FillTemplate runs the base template first and then overrides it: it sets
 * the rating ranges, fixes the characteristic to the independent item and the frequency to 50, and
 * sets the reset factor to 0.9. It also activates the reset and kU bound units and appends four
 * plain-mode tests. Subclasses call this method before applying their own analog-type settings, so
 * their values win over these defaults.
 */
namespace Ralvevel.Library.U.Containers
{
    using Ralvevel;
    using Ralvevel.Frameworks.Relay.Models.Characteristics;
    using Ralvevel.Frameworks.Relay.Models.Enums;
    using Ralvevel.Frameworks.Relay.Numeric;
    using Ralvevel.Frameworks.Relay.Structure.Nodable;
    using Ralvevel.Frameworks.Relay.Xml;
    using Ralvevel.Library.U.Tests;
    using System;
    using System.ComponentModel.Composition;

    public abstract class DefendUPlainBase : DefendU
    {
        public DefendUPlainBase()
            : this(null, null, null)
        {

        }

        public DefendUPlainBase(string id, LocalString description = null, LocalString descriptionExtended = null)
            : base(id, description, descriptionExtended, false)
        {
            // Restricts the parent type to DefendGroupU, the same parent type that GroupUBaseTest
            // sets.
            this.DerivedParentType = typeof(DefendGroupU);
        }

        protected override void FillTemplate()
        {
            // Runs first so the assignments below override whatever the inherited template stored
            // in the same units.
            base.FillTemplate();

            this.SetPlainMode();            

            //Rating
            RatingU.Data = new NumericRange(0, 1000, 0.00001);
            // The upper bound evaluates to 360000 with a step of 0.0001, while RatingU spans 0 to
            // 1000 with a finer step of 0.00001.
            RatingT.Data = new NumericRange(0, 3600 * 100, 0.0001);

            //Characteristic
            ItemHelper.SetData(Characteristic.IsEditable, null);
            // Stores the independent characteristic built with true, one of the items that
            // LibraryUFactory.Mode.Characteristic offers.
            ItemHelper.SetData(Characteristic, CharacteristicItem.GetIndependent(true));

            //Freq
            ItemHelper.SetData(Freq.IsEditable, null);
            ItemHelper.SetData(Freq, 50d);

            //Kreset
            ItemHelper.SetData(Kreset, 0.9);

            //Ureset
            Ureset.IsActive = true;

            //InContacts
            InContacts.IsActive = false;

            //dK
            dK.IsActive = true;

            //TestAlgorithm
            ItemHelper.SetData(TestAlgorithm, new EnumItem("Pause"));

            //KUMin and KUMax
            kUoperateMin.IsActive = true;
            kUoperateMax.IsActive = true;

            kUresetMin.IsActive = true;
            kUresetMax.IsActive = true;

            var UTests = new UBaseTest[] 
                         { 
                             new UoperateTest(), 
                             new UToperateTest(), 
                             new UresetTest(), 
                             new UTresetTest()
                         };

            // Each test is switched to plain mode before it is added, so Tests ends with operate,
            // T-operate, reset and T-reset in that order.
            Array.ForEach(UTests, test =>
            {
                test.SetPlainMode();        
                this.Tests.Add(test);        
            });
            
            // I_check and Phi get the same null IsEditable value as Characteristic and Freq above.
            ItemHelper.SetData(I_check.IsEditable, null);
            ItemHelper.SetData(Phi.IsEditable, null);
        }
    }
}
