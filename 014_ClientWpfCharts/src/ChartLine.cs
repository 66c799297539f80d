using System.Collections.Generic;
using System.Windows.Media;

namespace ClientWpfCharts
{
    /// <summary>
    /// One line of a spider chart: its colours, thickness, legend name and one point per axis,
    /// in the order of the axes.
    /// </summary>
    public class ChartLine
    {
        public Color LineColor { get; set; }

        public Color FillColor { get; set; }

        public double LineThickness { get; set; }

        /// <summary>
        /// True writes each point's value beside it.
        /// </summary>
        public bool DrawDataOnPoints { get; set; }

        public string Name { get; set; }

        public IEnumerable<PointData> PointDataSource { get; set; }

        /// <summary>
        /// A point's value on its axis and the brush of its marker.
        /// </summary>
        public class PointData
        {
            public PointData(double value, Brush brush)
            {
                Value = value;
                Brush = brush;
            }

            public double Value { get; }

            public Brush Brush { get; }
        }
    }
}
