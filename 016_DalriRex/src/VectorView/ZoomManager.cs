/*
 * Keeps two independent scale ladders, U and I, each with its own current Zoom. The increase and
 * reduce methods step along a ladder through NextElementFor and PreviousElementFor. SetZoom snaps
 * a value up to a step, and setDefault installs a Zoom that need not be on the ladder.
 * Max_scope_radius is only stored here.
 */
namespace DalriRex.VectorView
{
    public class ZoomManager
    {
        private Zoom current_Zoom_U;
        private Zoom current_Zoom_I;
        private double _max_scope_radius;
        public ZoomCollection zooms_U;
        public ZoomCollection zooms_I;

        public ZoomManager()
        {
            zooms_U = new ZoomCollection();
            zooms_I = new ZoomCollection();
            // Both start at the first step, 1e-5.
            current_Zoom_U = zooms_U[0];
            current_Zoom_I = zooms_I[0];
        }

        public void setDefaultZoomU(double d)
        {
            // Zero becomes 0.001, which matches the 1e-3 step within 1e-8, so ZoomIncrease_U then
            // moves to 1.5e-3. Other off-ladder values such as 2.5e-5 move to 3e-5 up or 2e-5
            // down.
            if (d == 0)
                d = 0.001;
            current_Zoom_U = new Zoom(d);
        }

        public void setDefaultZoomI(double d)
        {
            if (d == 0)
                d = 0.001;
            

            current_Zoom_I = new Zoom(d);
        }
		
		public Zoom Current_Zoom_U 
        {
            get { return current_Zoom_U; }
            set { current_Zoom_U = value; }
        }

        public Zoom Current_Zoom_I 
        {
            get { return current_Zoom_I; }
            set { current_Zoom_I = value; }
        }

        public double Max_scope_radius
        {
            get { return _max_scope_radius; }
            set { _max_scope_radius = value; }
        }

        public void ZoomIncrease_U()
        {
            current_Zoom_U = zooms_U.NextElementFor(current_Zoom_U);
        }

        public void ZoomReduce_U()
        {
            current_Zoom_U = zooms_U.PreviousElementFor(current_Zoom_U);
        }

        public void ZoomIncrease_I()
        {
            current_Zoom_I = zooms_I.NextElementFor(current_Zoom_I);
        }

        public void ZoomReduce_I()
        {
            current_Zoom_I = zooms_I.PreviousElementFor(current_Zoom_I);
        }
        public void SetZoom_U(double u)
        {
            // A value above the top step, 3e32, returns null, and null becomes the current zoom.
            current_Zoom_U = zooms_U.GetZoomByValue(u);
        }
        public void SetZoom_I(double i)
        {
            current_Zoom_I = zooms_I.GetZoomByValue(i);
        }

    }
}
