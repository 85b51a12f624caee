/*
 * Mirrors an XyOscilloscope's channels as chart series. The constructor walks channels 0 to
 * MaxChannelNumber-1 and adds one entry per channel to four parallel collections: renderable
 * series, data series control, channel name and sequence name. The three oscilloscope handlers
 * find the affected channel by looking up its name, or its sequence's name, and then update the
 * entry at that same position. Point data changes are applied on the raising thread, while most
 * property updates go through InvokeHelper to the UI thread. Dispose unsubscribes the handlers and
 * clears this class's own events.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Media;
using PelreLin.DranoVel.SignalIO.Channel;
using PelreLin.DIAStudio.SignalIO.DataSeriesControl;
using PelreLin.DranoVel.SignalIO.PointMarker;
using PelreLin.DranoVel.SignalIO.RenderableSeries;
using PelreLin.DranoVel.SignalIO.Sequence;
using PelreLin.DranoVel.Threading;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.PointMarkers;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Drawing.Extensions;

namespace PelreLin.DranoVel.SignalIO.Oscilloscope
{
	public class XyOscilloscopeS
		: IDisposable
	{
		#region Constants

		/// <summary>
		/// Size and outline width of the ellipse marker that NewPointMarker builds for channels
		/// with IsPointMarker set.
		/// </summary>
		public const double POINTMARKER_WIDTH = 7;
		public const double POINTMARKER_HEIGHT = 7;
		public const double POINTMARKER_STROKETHICKNESS = 1;

		#endregion

		#region Fields

		/// <summary>
		/// One series per channel, at the same position as its entries in dataSeriesControl,
		/// channelsName and sequencesName; every handler relies on that shared index.
		/// </summary>
		private readonly ObservableCollection<IRenderableSeries> renderableSeries;

		/// <summary>
		/// curve data seriers with x-double
		/// </summary>
		public ObservableCollection<IXyDataSeriesControl> dataSeriesControl;

		/// <summary>
		/// Lookup key for channel events. IndexOf returns the first match, so two channels with the
		/// same name would both resolve to the first one's index.
		/// </summary>
		private readonly ObservableCollection<string> channelsName;

		/// <summary>
		/// Sequence name per channel, or null where the channel had no sequence at construction.
		/// Sequence property events are matched against it, and it is rewritten when a channel's
		/// "Sequence" property changes.
		/// </summary>
		private readonly ObservableCollection<string> sequencesName;
		private readonly XyOscilloscope oscilloscope;

		#endregion

		#region Events

		/// <summary>
		/// Re-raised only for Append changes, after the new points are already in the data series.
		/// </summary>
		public event EventHandler<SequenceChangedEventArgs> SequenceChanged;

		/// <summary>
		/// Re-raised only for the "IsShowYAxis" property. All other channel properties are handled
		/// here.
		/// </summary>
		public event PropertyChangedEventHandler ChannelPropertyChanged;

		#endregion

		#region Properties

		public ObservableCollection<IRenderableSeries> RenderableSeries => renderableSeries;

		public XyOscilloscope Oscilloscope => oscilloscope;

		public ObservableCollection<string> ChannelsName => channelsName;

		#endregion

		/// <summary>
		/// isInitPositionPlanTable applies to every channel, choosing custom line series instead of
		/// fast line series.
		/// </summary>
		public XyOscilloscopeS(XyOscilloscope oscilloscope, bool isInitPositionPlanTable = false)
		{
			this.oscilloscope = oscilloscope;

			this.oscilloscope.SequenceChanged += OscilloscopeSequenceChanged;
			this.oscilloscope.ChannelPropertyChanged += OscilloscopeChannelPropertyChanged;
			this.oscilloscope.SequencePropertyChanged += OscilloscopeSequencePropertyChanged;
			dataSeriesControl = new ObservableCollection<IXyDataSeriesControl>();
			renderableSeries = new ObservableCollection<IRenderableSeries>();
			channelsName = new ObservableCollection<string>();
			sequencesName = new ObservableCollection<string>();

			// Entries are added in the same order to all four collections, so position i in each
			// one refers to GetChannel(i).
			for (var i = 0; i < this.oscilloscope.MaxChannelNumber; i++)
			{
				var channel = this.oscilloscope.GetChannel(i);
				var renderableSeries1 = CreateRenderableSeries(isInitPositionPlanTable, channel);
				var dataSeriesControlX2 = channel.Sequence.XySequenceToXyDataSeriesControl();
				// The renderable series draws from the same object that is stored in
				// dataSeriesControl, so later Append, Insert or Clear calls on that object change
				// what the chart shows.
				renderableSeries1.DataSeries = dataSeriesControlX2;

				renderableSeries.Add(renderableSeries1);
				dataSeriesControl.Add(dataSeriesControlX2);
				channelsName.Add(channel.Name);
				sequencesName.Add(channel.Sequence?.Name);
			}
		}

		/// <summary>
		/// Builds a series styled from the channel's color, enabled state and point-marker flag.
		/// Only the fast line kind also gets digital-line mode and, for time-indexed data, a
		/// palette provider.
		/// </summary>
		private BaseRenderableSeries CreateRenderableSeries(bool isInitPositionPlanTable, XyChannel channel)
		{
			if (!isInitPositionPlanTable)
			{
				FastLineRenderableSeries result = new FastLineRenderableSeries();
				Color color = channel.Color.DrawingColorToMediaColor();
				result.IsVisible = channel.IsEnable;
				result.Stroke = color;
				// Digital curve mode draws the line as steps between points rather than straight
				// segments.
				result.IsDigitalLine = channel.CurveMode == CurveMode.Digital;
				result.PointMarker = channel.IsPointMarker ? NewPointMarker() : null;
				//set Line palette provider for Index of date is Time
				if (channel.Sequence != null && channel.Sequence.XType != null && channel.Sequence.YType != null && channel.Sequence.XType.Equals(typeof(TimeSpan)) && channel.Sequence.YType.Equals(typeof(Double)))
				{
					// Any other X/Y type pairing keeps plain stroke colouring. The null checks in
					// the condition let a channel without a sequence or types skip this without
					// throwing.
					result.PaletteProvider = new PaletteProvider.LinePaletteProvier();
				}

				return result;
			}
			else
			{
				// The plan-table kind draws selected points with a diamond marker and takes no
				// digital-line or palette setting.
				CustomLinesRenderableSeries result = new CustomLinesRenderableSeries() { SelectedPointMarker = new DiamondPointMarker() };
				Color color = channel.Color.DrawingColorToMediaColor();
				result.IsVisible = channel.IsEnable;
				result.Stroke = color;
				result.PointMarker = channel.IsPointMarker ? NewPointMarker() : null;
				return result;
			}
		}

		/// <summary>
		/// Passes sender as the callback state. If InvokeHelper is not supported yet, every
		/// property update that reaches this method throws instead of running.
		/// </summary>
		private static void InvokeOnUiThread(SendOrPostCallback callback, object sender)
		{
			if (!InvokeHelper.IsSupported)
			{
				throw new Exception("InvokeHelper is not intialize yet");
			}

			InvokeHelper.Invoke(callback, sender, true);
		}

		/// <summary>
		/// Applies point changes straight to the channel's data series on whatever thread raised
		/// the event, without UI-thread marshalling.
		/// </summary>
		private void OscilloscopeSequenceChanged(object sender, SequenceChangedEventArgs sequenceChangedEventArgs)
		{
			var channel = (XyChannel)sender;
			var channelIndex = channelsName.IndexOf(channel.Name);
			if (channelIndex == -1)
			{
				throw new Exception("Can't find the channel");
			}

			var sequence = channel.Sequence;
			var dataSeries = dataSeriesControl[channelIndex];

			switch (sequenceChangedEventArgs.SequenceChangedAction)
			{
				case SequenceChangedAction.Append:
					{
						// Copies the last ChangeCount points. With 10 points in the sequence and
						// ChangeCount 3, the points at 7, 8 and 9 are appended, and their Y values
						// have gain applied.
						var x = sequence.GetLastXRange(sequenceChangedEventArgs.ChangeCount);
						var y = sequence.GetLastYRangeWithGain(sequenceChangedEventArgs.ChangeCount);

						dataSeries.Append(x, y);

						SequenceChanged?.Invoke(sender, sequenceChangedEventArgs);

						break;
					}
				case SequenceChangedAction.Insert:
					{
						// Insert and Replace copy a single point at ChangeStartIndex and read Y
						// through GetY, whereas Append and Gain use the gained Y values.
						var x = sequence.GetX(sequenceChangedEventArgs.ChangeStartIndex);
						var y = sequence.GetY(sequenceChangedEventArgs.ChangeStartIndex);
						dataSeries.Insert(sequenceChangedEventArgs.ChangeStartIndex, x, y);
						break;
					}
				case SequenceChangedAction.Remove:
					{
						dataSeries.RemoveAt(sequenceChangedEventArgs.ChangeStartIndex);
						break;
					}
				case SequenceChangedAction.Replace:
					{
						// Removing first and then inserting at the same index keeps the point
						// count unchanged while swapping in the sequence's current value.
						dataSeries.RemoveAt(sequenceChangedEventArgs.ChangeStartIndex);

						var x = sequence.GetX(sequenceChangedEventArgs.ChangeStartIndex);
						var y = sequence.GetY(sequenceChangedEventArgs.ChangeStartIndex);
						dataSeries.Insert(sequenceChangedEventArgs.ChangeStartIndex, x, y);
						break;
					}
				case SequenceChangedAction.Reset:
					{
						dataSeries.Clear();
						break;
					}
				case SequenceChangedAction.Gain:
					// Runs only when the runtime type of ChangeGain equals the sequence's Y type;
					// otherwise the event is ignored. On a match, the whole series is rebuilt from
					// all X values and all gained Y values.
					if (sequence.YType == sequenceChangedEventArgs.ChangeGain.GetType())
					{
						var xList = sequence.XValues;
						var yList = sequence.YValuesWithGain;

						dataSeries.Clear();
						dataSeries.Append(xList.ToArray(), yList.ToArray());
					}
					break;
				default:
					// Any action without a case throws rather than leaving the series out of step.
					throw new Exception("Error event in channel data change");
			}
		}

		/// <summary>
		/// Looks up the channel's index by name and captures the series before queuing work, but
		/// reads the channel's property inside the delegate. The value applied is therefore the one
		/// current when the UI thread runs it.
		/// </summary>
		private void OscilloscopeChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var channel = (XyChannel)sender;

			var index = channelsName.IndexOf(channel.Name);
			if (index == -1)
			{
				throw new Exception("Can't find the channel");
			}

			switch (e.PropertyName)
			{
				case "Color":
					{
						var rSeries = renderableSeries[index];
						InvokeOnUiThread(delegate
						{
							rSeries.Stroke = channel.Color.DrawingColorToMediaColor();
						}, sender);
						break;
					}
				case "IsSelected":
					{
						var rSeries = renderableSeries[index];
						InvokeOnUiThread(delegate
						{
							rSeries.IsSelected = channel.IsSelected;
						}, sender);
						break;
					}
				case "LineThickness":
					{
						var rSeries = renderableSeries[index];
						InvokeOnUiThread(delegate
						{
							rSeries.StrokeThickness = channel.LineThickness;
						}, sender);
						break;
					}
				case "Description":
					{
						var rSeries = renderableSeries[index];
						InvokeOnUiThread(delegate
						{
							rSeries.DataSeries.SeriesName = channel.Description;
						}, sender);
						break;
					}
				// Clears the old data series, then builds a new one from the channel's current
				// sequence and rebinds the renderable to it. It also stores the new sequence name
				// so that later sequence events resolve to this index.
				case "Sequence":
					{
						var rSeries = renderableSeries[index];
						InvokeOnUiThread(delegate
						{
							if (dataSeriesControl != null && dataSeriesControl[index] != null)
							{
								dataSeriesControl[index].Clear();
								dataSeriesControl[index] = channel.Sequence.XySequenceToXyDataSeriesControl();
								rSeries.DataSeries = dataSeriesControl[index];
								sequencesName[index] = channel.Sequence.Name;
							}
						}, sender);
						break;
					}

				case "IsEnable":
					{
						var rSeries = renderableSeries[index];
						InvokeOnUiThread(delegate
						{
							rSeries.IsVisible = channel.IsEnable;
						}, sender);
						break;
					}
				case "IsShowYAxis":
					{
						ChannelPropertyChanged?.Invoke(sender, new PropertyChangedEventArgs(e.PropertyName));
						break;
					}
				case "IsPointMarker":
					{
						// Each time the flag is turned on, a new ellipse marker is built; turning
						// it off removes the marker.
						var renderableSerie = renderableSeries[index] as BaseRenderableSeries;
						InvokeOnUiThread(delegate
						{
							renderableSerie.PointMarker = channel.IsPointMarker ? NewPointMarker() : null;
						}, sender);
						break;
					}
				case "CurveMode":
					{
						// Only fast line series have digital mode; for plan-table series the cast
						// yields null and the null check leaves them unchanged.
						var renderableSerie = renderableSeries[index] as FastLineRenderableSeries;
						InvokeOnUiThread(delegate
						{
							if (renderableSerie != null)
							{
								renderableSerie.IsDigitalLine = channel.CurveMode == CurveMode.Digital;
							}
						}, sender);
						break;
					}
				case "IsShowArrow":
					{
						var rSeries = renderableSeries[index];
						InvokeOnUiThread(delegate
						{
							// Arrows exist only on the plan-table series kind; fast line series
							// ignore this property.
							if (rSeries is CustomLinesRenderableSeries)
							{
								(rSeries as CustomLinesRenderableSeries).IsShowArrow = channel.IsShowArrow;
							}
						}, sender);
						break;
					}

				// Property names without a case are ignored.
				default:
					break;
			}
		}

		/// <summary>
		/// Finds the channel by sequence name, so the sequence must have the name recorded in
		/// sequencesName for its channel.
		/// </summary>
		private void OscilloscopeSequencePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var sequence = (IXySequence)sender;

			var index = sequencesName.IndexOf(sequence.Name);
			if (index == -1)
			{
				throw new Exception("Can't find the channel");
			}

			switch (e.PropertyName)
			{
				case "AcceptsUnsortedData":
					{
						var dataSeries = dataSeriesControl[index];
						InvokeOnUiThread(delegate
						{
							dataSeries.AcceptsUnsortedData = sequence.AcceptsUnsortedData;
						}, sender);
						break;
					}
				case "Capacity":
					{
						var dataSeries = dataSeriesControl[index];
						InvokeOnUiThread(delegate
						{
							// FIFO capacity is floored at 100: a capacity of 50 gives 100, and 500
							// stays 500.
							dataSeries.FifoCapacity = Math.Max(100, sequence.Capacity);
						}, sender);
						break;
					}
				case "TargetName":
					{
						var dataSeries = dataSeriesControl[index];
						InvokeOnUiThread(delegate
						{
							dataSeries.SeriesName = sequence.TargetName;
						}, sender);
						break;
					}

				default:
					break;
			}
		}

		/// <summary>
		/// Handles only the first item in NewItems or OldItems. An added channel gets a plain fast
		/// line series with just stroke and data set, built on the UI thread.
		/// </summary>
		private void OscilloscopeChannelChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					{
						var channel = e.NewItems[0] as XyChannel;
						InvokeOnUiThread(delegate
						{
							var renderableSerie = new FastLineRenderableSeries();
							Color color = channel.Color.DrawingColorToMediaColor();
							var dataSeries = channel.Sequence.XySequenceToXyDataSeriesControl();
							renderableSerie.Stroke = color;
							renderableSerie.DataSeries = dataSeries;

							renderableSeries.Add(renderableSerie);
							dataSeriesControl.Add(dataSeries);
							channelsName.Add(channel.Name);
						}, sender);
						break;
					}
				case NotifyCollectionChangedAction.Remove:
					{
						var channel = e.OldItems[0] as XyChannel;
						if (channel != null)
						{
							var channelIndex = channelsName.IndexOf(channel.Name);
							if (channelIndex == -1)
							{
								throw new Exception("Can't find the channel");
							}
							// Removal runs on the calling thread and drops the entries at the
							// looked-up index from the series and data collections.
							renderableSeries.RemoveAt(channelIndex);
							dataSeriesControl.RemoveAt(channelIndex);
						}

						break;
					}
				default:
					// Collection actions other than Add and Remove throw.
					throw new Exception("Error in ChannelChange");
			}
		}

		/// <summary>
		/// Returns a new instance on each call, so no two series share a marker object.
		/// </summary>
		private EllipsePointMarker NewPointMarker()
		{
			return new EllipsePointMarker
			{
				Fill = Colors.LightSteelBlue,
				Stroke = Colors.White,
				StrokeThickness = POINTMARKER_STROKETHICKNESS,
				Width = POINTMARKER_WIDTH,
				Height = POINTMARKER_HEIGHT,
			};
		}

		#region IDisposable

		/// <summary>
		/// Calls Dispose(false), which does nothing, because unsubscribing touches other managed
		/// objects that may already be finalized.
		/// </summary>
		~XyOscilloscopeS()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// When disposing, detaches all three oscilloscope handlers so the oscilloscope no longer
		/// holds this object, and drops every outside subscriber to the re-raised events.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.oscilloscope.SequencePropertyChanged -= OscilloscopeSequencePropertyChanged;
				this.oscilloscope.ChannelPropertyChanged -= OscilloscopeChannelPropertyChanged;//must be removed if is subscribe
				this.oscilloscope.SequenceChanged -= OscilloscopeSequenceChanged;//must be removed if is subscribe

				SequenceChanged = null;
				ChannelPropertyChanged = null;
			}
		}

		#endregion //IDisposable
	}
}
