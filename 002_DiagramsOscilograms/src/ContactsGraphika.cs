using System.Collections.Generic;
using System.Drawing;
using System.Numerics;

namespace DiagramsOscilograms
{   
    public class ContactsGraphika
    {
        public ContactsGraphika()
        { 
        }
        
        //Отрисовывать контакты по кажому контактному контроллеру по одной линии
        // для всех котнактов
        public static bool EachOutDraw = true;
        /// <summary>
        /// Points for one drawn contact line, visible by default; InOutConts starts as "0".
        /// </summary>
        public class Structure
        {
            public bool visible = true;
            public List<PointF> PointsList = new List<PointF>();
            public string InOutConts = "0";
        } 
        
        
    }

}
