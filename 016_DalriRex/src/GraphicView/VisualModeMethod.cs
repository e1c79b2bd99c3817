/*
 * Pairs a display name with a GraphView.VisualizationModeEnum value; both remain writable through
 * Name and Id after construction.
 */
using DalriRex.GraphView;
using System;

namespace DalriRex.GraphicView
{
    public class VisualModeMethod
    {
        private GraphView.GraphView.VisualizationModeEnum id;
        private String name;

        public VisualModeMethod(string name,GraphView.GraphView.VisualizationModeEnum id)
        {
            this.name = name;
            this.id = id;
        }


        public GraphView.GraphView.VisualizationModeEnum Id
        {
            get { return id; }
            set { id = value; }
        }
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
