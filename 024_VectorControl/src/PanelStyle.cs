/*
 * Holds display settings for the vector diagram and its grid as public mutable fields with
 * defaults: visibility flags, colours, the line pen, the label font and size values. The nested
 * SetkaStyle is the only member, and its constructor only fills the meridian colour list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace VectorControl
{
    /// <summary>
    /// Отвечает за размещение ланелей
    /// </summary>
    public class PanelStyle
    {
        /// <summary>
        /// Отвечает за внешний вид Сетки
        /// </summary>
        public class SetkaStyle
        {
        public static int SetkaMeridiansCount = 3;
        public bool TrackVisible = true;
        public float MkoefScroll = 1f;
        public Color RightPanelBackColor = Color.LightGray; // определяет цвет нижней плашки таблицы
        public Color LeftPanelBackColor = Color.White; // определяет цвет вектороной диаграммы
        /// <summary>
        /// Starts as Color.Empty entries, one per SetkaMeridiansCount at the time the instance is
        /// created; the constructor then overwrites them.
        /// </summary>
        public List<Color> BackMeridiansColor = new Color[SetkaMeridiansCount].ToList(); // определяет цвет интресекающих меридианов
        public float TextParamsLeft;
        public int ShriftSize = 7;
        public bool AnglesLabelsVisible = true;
        public bool MeridiansVisible = true;
        public bool LinesVisible = true;
        public bool VektorsLabelsVisible = true;
        public Pen LinesPen = new Pen(Color.Black, 1f);
        public Font FontNames = new Font("TimesNewRoman", 9f, FontStyle.Regular);
        public float PanelSplitKoef;

        public SetkaStyle()
        {
            for (int i = 0; i < BackMeridiansColor.Count; i++)
            {
                BackMeridiansColor[i] = Color.WhiteSmoke;
            }
            // Index 2 is fixed here, so a SetkaMeridiansCount below 3 makes the constructor throw
            // ArgumentOutOfRangeException.
            BackMeridiansColor[2] = Color.Lavender;
        }
        }


    }
}
