using DalriRex.GraphView;
using System;
using System.Collections.Generic;

namespace DalriRex.GraphView
{
    /// <summary>
    /// Класс отметки
    /// </summary>
    public class Marker
    {
        /// <summary>
        /// The Text property needs this graph's view model to convert coordinates.
        /// </summary>
        private GraphView _parent; //график
        private double _x;
        private double _y;

        /// <summary>
        /// конструктор с указанием графика
        /// </summary>
        /// <param name="graphView"></param>
        public Marker(GraphView graphView)
        {
            _parent = graphView;
        }

        /// <summary>
        /// координата по y
        /// </summary>
        public double Y 
        {
            get
            {
                return _y;
            }
            set
            {
                _y = value;
            }
        }

        /// <summary>
        /// координата по x
        /// </summary>
        public double X
        {
            get
            {
                return _x;
            }
            set
            {
                _x = value;
            }
        }

        /// <summary>
        /// Текст. Пример: "X = "+4s+"; Y = "+10
        /// </summary>
        public string Text
        {
            get
            {
                // The empty format strings drop the converted values, so the text is only the
                // literal labels.
                return "X = " + String.Format("", _parent.ViewModel.getX(_x)) + "; Y = " + String.Format("", _parent.ViewModel.getY(_y));
            }
        }



    }

    /// <summary>
    /// Список отметок
    /// </summary>
    public class Markers : List<Marker>
    {

        public Markers()
            : base()
        {

        }
	}
}
