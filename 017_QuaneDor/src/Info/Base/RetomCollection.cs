namespace QuaneDor.Info.Base
{
    using System.Collections.Generic;
    using System.Linq;
    using RetBase.NotifyPropertyChanged;
    using System.Xml.Linq;

    /// <summary>
    /// Коллекция ретомов
    /// </summary>
    public class RetomCollection : ObservableCollectionEx<QuaneDor.Info.Retom>
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public RetomCollection()
        {

        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="retoms"></param>
        public RetomCollection(IEnumerable<QuaneDor.Info.Retom> retoms)
            : base(retoms)
        {
        }

        /// <summary>
        /// Сериализует коллекцию в набор элементов
        /// </summary>
        /// <returns>Набор элементов</returns>
        /// <seealso cref="XElement"/>
        public XElement[] Serialize()
        {
            // One element per unit, in collection order; an empty collection gives an empty array.
            var elements = new XElement[Count];
            for (int i = 0; i < Count; i++)
            {
                elements[i] = this[i].XSerialize();
            }
            return elements;
        }

        /// <summary>
        /// Десериализует коллекцию из элемента
        /// </summary>
        /// <seealso cref="XElement"/>
        public static RetomCollection Deserialize(XElement collectionElement, bool loadValue = false, Model.InfoModel infoBase = null)
        {
            // Only direct children named "Retom" are read; other elements are skipped. The
            // loadValue and infoBase arguments are not passed on, and a null parent and sender are
            // given to each child.
            return new RetomCollection(collectionElement.Elements().Where(element => element.Name == "Retom").Select(element => (Retom)ChildNode.XDeserialize(element, null, null)));
        }
    }
}
