/*
 * Line series whose points each pair a position with a value shown by its symbol and a flag that
 * picks the symbol colour.
 */
using ClientWpfCharts.Models.ChartModel;
using System.Collections.ObjectModel;
using System.Windows;

namespace ClientWpfCharts.LineChart
{
	public class TimeLineSeries : LineSeriesBase
	{
		public bool ShowValuesOnPoints { get; set; }

		public ObservableCollection<(Point, double, bool)> TimeLinePoints { get; }
		

		public TimeLineSeries()
		{
			TimeLinePoints = new ObservableCollection<(Point, double, bool)>();
			Symbols = new Symbols();
		}
	}
}
