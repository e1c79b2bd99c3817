/*
 * Defines a characteristic item as a value range paired with a formula string. It also defines a
 * collection of such items. The item parses its formula lazily into infix and postfix expression
 * lists and caches both until the formula changes. It forwards structure changes of its range as
 * its own, so owners see edits to either part. The collection can deep-copy its ranges and add a
 * default item from its add-new command.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Ralvevel.Frameworks.Relay.ComponentModel;
using Ralvevel.Frameworks.Relay.Formula;
using Ralvevel.Frameworks.Relay.Models.Ranges;
using Ralvevel.Frameworks.Relay.Collections.ObjectModel;

namespace Ralvevel.Frameworks.Relay.Models.Characteristics
{
    [TypeConverter(typeof(CharacteristicItemDataTypeConverter))]
    public sealed class CharacteristicItemData : NotificationBaseStructure, IEqualsUniversal
    {
        /// <summary>
        /// The range is fixed for the item's lifetime; only its contents can change, and those
        /// changes arrive through Diapason_StructureChanged.
        /// </summary>
        readonly Range _Diapason;
        string _Formula;
        List<Out<DataExpression>> _FormulaExpression;
        List<Out<DataExpression>> _FormulaPostfixExpression;

        /// <summary>
        /// A null range becomes a full range. The constructor subscribes to the range, so any later
        /// structure change of the range raises this item's StructureChanged.
        /// </summary>
        public CharacteristicItemData(Range diapason = null, string formula = "")
        {
            _Diapason = diapason ?? Range.Full();
            _Formula = formula;
            _Diapason.StructureChanged += Diapason_StructureChanged;
        }

        public Range Diapason
        {
            get
            {
                return _Diapason;
            }
        }

        public string Formula
        {
            get
            {
                return _Formula;
            }
            set
            {
                if (_Formula != value)
                {
                    _Formula = value;
                    // Clearing only the infix cache is enough: UpdateExpressions tests that field
                    // alone and refills both lists in one parse on the next read.
                    _FormulaExpression = null;
                    OnPropertyChanged("Formula");
                    OnPropertyChanged("FormulaExpression");
                    OnPropertyChanged("FormulaPostfixExpression");
                    OnStructureChanged();
                }
            }
        }
        public List<Out<DataExpression>> FormulaExpression
        {
            get
            {
                UpdateExpressions();
                return _FormulaExpression;
            }
        }
        public List<Out<DataExpression>> FormulaPostfixExpression
        {
            get
            {
                UpdateExpressions();
                return _FormulaPostfixExpression;
            }
        }

        /// <summary>
        /// Lazy parse. FormulaParser.Separate returns the infix list and fills the postfix list
        /// through its out parameter, so the two always come from the same formula text.
        /// </summary>
        private void UpdateExpressions()
        {
            if (_FormulaExpression == null)
                _FormulaExpression = FormulaParser.Separate(_Formula, out _FormulaPostfixExpression);
        }

        void Diapason_StructureChanged(object sender, EventArgs e)
        {
            OnStructureChanged();
        }

        /// <summary>
        /// Value equality. Two items match when their formula strings are equal and their ranges
        /// are equal under object.Equals. A non-item or null argument gives false.
        /// </summary>
        public bool EqualsUniversal(object obj)
        {
            if (ReferenceEquals(obj, null))
                return false;
            if (ReferenceEquals(obj, this))
                return true;

            CharacteristicItemData data = obj as CharacteristicItemData;

            if (ReferenceEquals(data, null))
                return false;

            return object.Equals(_Formula, data._Formula) && object.Equals(_Diapason, data._Diapason);
        }
    }

    public sealed class CharacteristicItemDataCollection : NotifyCollectionStructure<CharacteristicItemData>
    {
        public CharacteristicItemDataCollection(): this(1) { }
        public CharacteristicItemDataCollection(int capacity): base(capacity) { }
        /// <summary>
        /// Each range is copied through Range.Copy, so editing a range in the copy does not touch
        /// this collection; formula strings are immutable and can be shared.
        /// </summary>
        public CharacteristicItemDataCollection Copy()
        {
            CharacteristicItemDataCollection result = new CharacteristicItemDataCollection();
            // i holds the count, taken once before the loop, and j walks from 0 up to it.
            for (int i = Count, j = 0; j < i; j++)
            {
                CharacteristicItemData item = this[j];
                result.Add(new CharacteristicItemData(item.Diapason.Copy(), item.Formula));
            }
            return result;
        }
        /// <summary>
        /// The add-new command appends an item with a full range and an empty formula; the command
        /// is always enabled.
        /// </summary>
        protected override void AddNewCommandEval(Object param)
        {
            Add(new CharacteristicItemData());
        }
        protected override bool AddNewCommandEvalEnabled()
        {
            return true;
        }
    }
}
