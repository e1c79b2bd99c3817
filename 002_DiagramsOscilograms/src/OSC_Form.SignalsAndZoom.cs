/*
 * Loads signal and contact series into the shared series list in GZ.StructOb, and handles
 * painting, scrolling and zoom for the oscillogram control. Stream records live in PotoksList,
 * with interface entries in ListVizualPotok. LoadComtradeSignals groups incoming series by data
 * type and passes each group to CreateThread, which merges it into SignalsSeriesList by stream
 * name and per-stream index. CopySignalsFromPotokToPanel fills the same list from a stream's own
 * signals. MainDrawMethode runs the paint pipeline: layout, line measurement, grid, region typing,
 * signals and markers. The scroll and zoom handlers change region rectangles, heights or
 * GZ.TopAllRegions and then request a redraw.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DiagramsOscilograms
{
	public partial class OSC_Form : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// For each region, scans the visible series whose RectangleIndex matches it and notes
		/// whether any Signal or any Contact series is present. Regions already marked Spect are
		/// never changed. A region with neither kind keeps its previous type, so an emptied region
		/// is not reset. The cost is regions times series. MainDrawMethode calls this just before
		/// DrawSignalsOnPanel.
		/// </summary>
		public void SetRegionsDataType()
		{
			for (int regionIndex = 0; regionIndex < RegionsList.Count; regionIndex++)
			{
				bool hasSignals = false;
				bool hasContacts = false;
				for (int seriesIndex = 0; seriesIndex < GZ.StructOb.SignalsSeriesList.Count; seriesIndex++)
				{
					// Hidden series are ignored. If every signal in a mixed region is hidden, the
					// region turns into a Contacts region on the next paint.
					if (GZ.StructOb.SignalsSeriesList[seriesIndex].RectangleIndex == regionIndex && GZ.StructOb.SignalsSeriesList[seriesIndex].visible)
					{
						if (GZ.StructOb.SignalsSeriesList[seriesIndex].dattype == GraphikaZones.Structures.Series.DataType.Signal)
						{
							hasSignals = true;
						}
						if (GZ.StructOb.SignalsSeriesList[seriesIndex].dattype == GraphikaZones.Structures.Series.DataType.Contact)
						{
							hasContacts = true;
						}
					}
				}
				if (RegionsList[regionIndex].RegionDataT != GraphikaZones.Structures.SetkaStructure.SetkaRegion.RegionDataType.Spect)
				{
					if (hasSignals && !hasContacts)
					{
						RegionsList[regionIndex].RegionDataT = GraphikaZones.Structures.SetkaStructure.SetkaRegion.RegionDataType.Signals;
					}
					if (!hasSignals && hasContacts)
					{
						RegionsList[regionIndex].RegionDataT = GraphikaZones.Structures.SetkaStructure.SetkaRegion.RegionDataType.Contacts;
					}
					// Mixed regions are classed as Signals, the same as signal-only regions.
					if (hasSignals && hasContacts)
					{
						RegionsList[regionIndex].RegionDataT = GraphikaZones.Structures.SetkaStructure.SetkaRegion.RegionDataType.Signals;
					}
				}
			}
		}

		/// <summary>
		/// Returns false for a null or empty list, and also when anything inside throws. The
		/// exception is swallowed, so changes made before the throw stay in place. Returns true
		/// only after both groups are merged and RefreshAllDrawData(false) has run.
		/// </summary>
		public bool LoadComtradeSignals(List<GraphikaZones.Structures.Series> SignalsList)
		{
			bool result;
			if (SignalsList != null && SignalsList.Count > 0)
			{
				try
				{
					// Groups series by dattype and keeps the input order within each group. Groups
					// other than Signal and Contact are built but never passed on.
					Dictionary<GraphikaZones.Structures.Series.DataType, List<GraphikaZones.Structures.Series>> seriesByType = new Dictionary<GraphikaZones.Structures.Series.DataType, List<GraphikaZones.Structures.Series>>();
					for (int signalIndex = 0; signalIndex < SignalsList.Count; signalIndex++)
					{
						if (!seriesByType.Keys.Contains(SignalsList[signalIndex].dattype))
						{
							seriesByType.Add(SignalsList[signalIndex].dattype, new List<GraphikaZones.Structures.Series>());
						}
						seriesByType[SignalsList[signalIndex].dattype].Add(SignalsList[signalIndex]);
					}
					if (seriesByType.ContainsKey(GraphikaZones.Structures.Series.DataType.Signal))
					{
						// Signals go to the stream named "Comtrade" and contacts to "ComtradeC".
						// CreateThread matches streams by name, so a second load reuses the
						// existing stream and updates its series instead of adding a new stream.
						CreateThread("Comtrade", Potok.StructurePotok.PotokType.signal, seriesByType[GraphikaZones.Structures.Series.DataType.Signal]);
					}
					if (seriesByType.ContainsKey(GraphikaZones.Structures.Series.DataType.Contact))
					{
						for (int contactIndex = 0; contactIndex < seriesByType[GraphikaZones.Structures.Series.DataType.Contact].Count; contactIndex++)
						{
							GraphikaZones.Structures.Series contactSeries = seriesByType[GraphikaZones.Structures.Series.DataType.Contact][contactIndex];
							// Turns contact samples into a step shape. Where Y changes between
							// samples with different X, a point with the new X and the old Y is
							// inserted before the change. Example: (0,0),(5,1) becomes
							// (0,0),(5,0),(5,1). On the next pass, (5,0) is compared with (5,1); X
							// is equal, so nothing more is inserted. The loop condition rereads
							// Count, so it covers the grown list. The caller's point lists are
							// changed in place.
							for (int pointIndex = 1; pointIndex < contactSeries.AlRealPoints.Count; pointIndex++)
							{
								if (contactSeries.AlRealPoints[pointIndex].Y != contactSeries.AlRealPoints[pointIndex - 1].Y)
								{
									if (contactSeries.AlRealPoints[pointIndex].X != contactSeries.AlRealPoints[pointIndex - 1].X)
									{
										contactSeries.AlRealPoints.Insert(pointIndex, new PointF(contactSeries.AlRealPoints[pointIndex].X, contactSeries.AlRealPoints[pointIndex - 1].Y));
									}
								}
							}
						}
						CreateThread("ComtradeC", Potok.StructurePotok.PotokType.contact, seriesByType[GraphikaZones.Structures.Series.DataType.Contact]);
					}
					RefreshAllDrawData(false);
					result = true;
				}
				catch (Exception)
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Stamps each incoming series with its position in SignalsList and with the stream name.
		/// It then finds or creates the stream record and reconciles SignalsSeriesList against the
		/// incoming list.
		/// </summary>
		private void CreateThread(string Threadname, Potok.StructurePotok.PotokType pType, List<GraphikaZones.Structures.Series> SignalsList)
		{
			for (int signalIndex = 0; signalIndex < SignalsList.Count; signalIndex++)
			{
				SignalsList[signalIndex].SIgnalsIdInPotok = signalIndex;
				SignalsList[signalIndex].PotokName = Threadname;
			}
			int potokIndex = -1;
			if (PotoksList == null)
			{
				PotoksList = new List<Potok.StructurePotok>();
			}
			// The loop does not stop at the first match. With duplicate stream names, every match
			// gets pType and the last match supplies the index.
			for (int i = 0; i < PotoksList.Count; i++)
			{
				if (PotoksList[i].PotokName == Threadname)
				{
					potokIndex = i;
					PotoksList[i].PotokusTypus = pType;
				}
			}
			// A new stream gets a new record plus a new interface entry with the parameter row
			// "Тип"/"Comtrade", even when the stream is the contact one. An existing stream gets
			// no new interface entry.
			if (potokIndex == -1)
			{
				PotoksList.Add(new Potok.StructurePotok());
				PotoksList.Last().PotokName = Threadname;
				PotoksList.Last().PotokusTypus = pType;
				ListVizualPotok.Add(new GraphicsInterface.InterfacePotok());
				ListVizualPotok.Last().Parameters.Add(new List<string> { "Тип", "Comtrade" });
				potokIndex = PotoksList.Count - 1;
			}
			for (int i = 0; i < SignalsList.Count; i++)
			{
				SignalsList[i].PotokId = potokIndex;
			}
			// Clears the movable marker index before markers are relocated against the current
			// regions.
			Markers.MovableInd = -1;
			Markers.ChangeRectangeLocation(RegionsList, default(PointF), true);
			// One flag per incoming series. A flag is set once an existing entry of this stream
			// with the same per-stream index has taken that series' points.
			List<bool> matched = new bool[SignalsList.Count].ToList();
			// An existing entry of this stream whose index matches an incoming series gets a fresh
			// copy of that series' points and keeps its other settings. Entries with no match are
			// removed; seriesIndex-- offsets the shift caused by RemoveAt. Example: the stream
			// held 5 series and 3 arrive, so the entries with indexes 3 and 4 are removed.
			for (int seriesIndex = 0; seriesIndex < GZ.StructOb.SignalsSeriesList.Count; seriesIndex++)
			{
				if (!(GZ.StructOb.SignalsSeriesList[seriesIndex].PotokName == Threadname))
				{
					continue;
				}
				bool found = false;
				for (int signalIndex = 0; signalIndex < SignalsList.Count; signalIndex++)
				{
					if (GZ.StructOb.SignalsSeriesList[seriesIndex].SIgnalsIdInPotok == signalIndex)
					{
						GZ.StructOb.SignalsSeriesList[seriesIndex].AlRealPoints = SignalsList[signalIndex].AlRealPoints.ToList();
						found = true;
						matched[signalIndex] = found;
					}
				}
				if (!found)
				{
					GZ.StructOb.SignalsSeriesList.RemoveAt(seriesIndex);
					seriesIndex--;
				}
			}
			// Incoming series that matched nothing are appended to the end of the shared list as
			// the same objects, not as copies.
			for (int signalIndex = 0; signalIndex < matched.Count; signalIndex++)
			{
				if (!matched[signalIndex])
				{
					GZ.StructOb.SignalsSeriesList.Add(SignalsList[signalIndex]);
				}
			}
			CreateVizualPanelFromDrawData(potokIndex, pType);
		}

		private void MainDrawMethode(Graphics eg)
		{
			// The full region pipeline runs only in graphik mode. Markers, the A colour and the
			// coordinate labels are drawn in every mode.
			if (TypePr == TypeProg.graphik)
			{
				// The last matching check wins. Banks being enabled gives 0.3, unless the data
				// type is OSC, which forces 0.
				double spectrPanelSize = 0.0;
				if (SpectrOb.enabled)
				{
					spectrPanelSize = 0.0;
				}
				if (Banks.enabled)
				{
					spectrPanelSize = 0.3;
				}
				if (GZ.graphika_data_type == GraphikaZones.GraphikDataType.OSC)
				{
					spectrPanelSize = 0.0;
				}
				Spectr.SetSizeOfSpektrPanel(spectrPanelSize);
				// Both margins start at zero and are accumulated by reference through
				// DrawDataLines.
				maxXotstup = 0f;
				maxYotstup = 0f;
				GraphikaZones.Structures.SetkaStructure.SetRegionsPositions(RegionsList, GZ, GI);
				// The first DrawDataLines call runs with the contact count and signal flag left
				// over from the previous paint. The second call, after they are recounted, uses
				// the current values.
				GraphikaZones.Plot.DrawDataLines(RegionsList, ref maxXotstup, ref maxYotstup, GZ, this);
				eg.Clear(backcolor);
				GZ.VerifContCount = 0;
				GZ.SignalFinded = false;
				for (int seriesIndex = 0; seriesIndex < GZ.StructOb.SignalsSeriesList.Count; seriesIndex++)
				{
					// Counts visible contact series. When OptimizeContactsView is on, only those
					// with OptToShow set are counted.
					if (GZ.StructOb.SignalsSeriesList[seriesIndex].visible && GZ.StructOb.SignalsSeriesList[seriesIndex].dattype == GraphikaZones.Structures.Series.DataType.Contact && ((GZ.StructOb.SignalsSeriesList[seriesIndex].OptToShow && GI.OptimizeContactsView) || !GI.OptimizeContactsView))
					{
						GZ.VerifContCount++;
					}
					if (GZ.StructOb.SignalsSeriesList[seriesIndex].visible && GZ.StructOb.SignalsSeriesList[seriesIndex].dattype == GraphikaZones.Structures.Series.DataType.Signal)
					{
						GZ.SignalFinded = true;
					}
				}
				// The contact count is never left at zero: it is set to 1 when no contact
				// qualifies.
				if (GZ.VerifContCount == 0)
				{
					GZ.VerifContCount++;
				}
				GraphikaZones.Plot.DrawDataLines(RegionsList, ref maxXotstup, ref maxYotstup, GZ, this);
				GraphikaZones.Plot.DrawSetkaOnPanel(RegionsList, GZ);
				// Region types are refreshed after the grid is drawn and right before the signals
				// are drawn.
				SetRegionsDataType();
				GraphikaZones.Plot.DrawSignalsOnPanel(ListVizualPotok, поШагуToolStripMenuItem.Checked, RegionsList, pl[1].Check, pl[0].Check, GZ, GI);
				GraphikaZones.Plot.DrawHorizCoordLabels(RegionsList, GZ);
				// The loop-zoom frame is drawn only while the first region's MouseLoopMoove flag
				// is set.
				if (RegionsList.First().MouseLoopMoove)
				{
					GraphikaZones.Plot.DrawLoopZoom(RegionsList, GZ);
				}
			}
			Markers.DrawMarks(HorizPartnersMarkers.Checked, VertMarkersPartners.Checked, MarkerXCheckClick.Checked, MarkerY.Checked, RegionsList, GZ);
			GraphikaZones.Plot.DrawAColor(GZ, Acolor);
			GraphikaZones.Plot.DrawCoordLabels(GZ);
		}

		private void загрузитьSVФайлПотокаToolStripMenuItem_Click(object sender, EventArgs e)
		{
			openFileDialog1.FileName = LastFileX.LoadLastFile();
			// Nothing happens if the dialog is cancelled or returns an empty name. After the
			// stream file loads, the folder is remembered, the regions are rebuilt and both panels
			// repaint.
			if (openFileDialog1.ShowDialog() == DialogResult.OK && openFileDialog1.FileName.Length > 0)
			{
				LoadPotokFile(openFileDialog1.FileName, gd, true, null);
				LastFileX.SaveLastDir(openFileDialog1.FileName);
				SetNRegions(true, true, false);
				PotokInterfacePanel.Refresh();
				RefreshDrawPanel();
			}
		}

		/// <summary>
		/// Copies the signals of stream pi into SignalsSeriesList, starting at slot StartCounter.
		/// Existing slots are replaced, and one new slot is appended when the index reaches the end
		/// of the list. Returns at once if pi is not a valid stream index. Each signal's failures
		/// are logged to gd.ErrorsLog and the loop moves on to the next signal.
		/// </summary>
		private void CopySignalsFromPotokToPanel(int StartCounter = 0, int pi = 0)
		{
			int seriesIndex = StartCounter;
			if (pi >= PotoksList.Count)
			{
				return;
			}
			double timeShift = 0.0;
			for (int i = 0; i < PotoksList[pi].Signals.Count; i++)
			{
				try
				{
					// A slot is added only when seriesIndex equals Count exactly. A StartCounter
					// beyond the end therefore copies nothing.
					if (GZ.StructOb.SignalsSeriesList.Count == seriesIndex)
					{
						GZ.StructOb.SignalsSeriesList.Add(new GraphikaZones.Structures.Series());
					}
					if (PotoksList[pi].Signals[i].SignalType == Potok.StructurePotok.Signal.type.contact)
					{
						// Contacts are shifted by ContactsTimeStart minus SignalsTimeStart, unless
						// SignalsTimeStart is 0. Example: contacts starting at 2.5 and signals at
						// 2.0 give a shift of +0.5. Other signal kinds get no shift.
						timeShift = gd.ContactsTimeStart - gd.SignalsTimeStart;
						if (gd.SignalsTimeStart == 0.0)
						{
							timeShift = 0.0;
						}
					}
					else
					{
						timeShift = 0.0;
					}
					if (seriesIndex < GZ.StructOb.SignalsSeriesList.Count)
					{
						// The slot is replaced by a new series that CopySeriesFromPotok builds
						// from the old entry and the stream signal. Stream metadata is then
						// written over it, and the series is flagged FromSv.
						GraphikaZones.Structures.Series series = new GraphikaZones.Structures.Series();
						GraphikaZones.Structures.Series.CopySeriesFromPotok(ref series, GZ.StructOb.SignalsSeriesList[seriesIndex], PotoksList[pi].Signals[i], pi);
						GZ.StructOb.SignalsSeriesList[seriesIndex] = series;
						GZ.StructOb.SignalsSeriesList[seriesIndex].name = PotoksList[pi].Signals[i].signalname;
						GZ.StructOb.SignalsSeriesList[seriesIndex].OptToShow = PotoksList[pi].Signals[i].OptToShow;
						GZ.StructOb.SignalsSeriesList[seriesIndex].PotokName = PotoksList[pi].PotokName;
						GZ.StructOb.SignalsSeriesList[seriesIndex].DeltaX = PotoksList[pi].DeltaTime;
						GZ.StructOb.SignalsSeriesList[seriesIndex].PotokId = pi;
						GZ.StructOb.SignalsSeriesList[seriesIndex].SIgnalsIdInPotok = i;
						GZ.StructOb.SignalsSeriesList[seriesIndex].FromSv = true;
						if (PotoksList[pi].Signals[i].SignalType == Potok.StructurePotok.Signal.type.DeistvValue)
						{
							GZ.StructOb.SignalsSeriesList[seriesIndex].dattype = GraphikaZones.Structures.Series.DataType.DeistvValue;
						}
						if (PotoksList[pi].Signals[i].SignalType == Potok.StructurePotok.Signal.type.contact)
						{
							// Times receives each unshifted X plus ContactsTimeStart. The stream's
							// own RealPoints are then rewritten in place with the shift added.
							// AlRealPoints is written by index, so it must already hold as many
							// points; otherwise the exception is logged and the copy stops
							// partway.
							GZ.StructOb.SignalsSeriesList[seriesIndex].Times.Clear();
							for (int j = 0; j < PotoksList[pi].Signals[i].RealPoints.Count; j++)
							{
								GZ.StructOb.SignalsSeriesList[seriesIndex].Times.Add(PotoksList[pi].Signals[i].RealPoints[j].X + gd.ContactsTimeStart);
								PotoksList[pi].Signals[i].RealPoints[j] = new PointF((float)(PotoksList[pi].Signals[i].RealPoints[j].X + timeShift), PotoksList[pi].Signals[i].RealPoints[j].Y);
								GZ.StructOb.SignalsSeriesList[seriesIndex].AlRealPoints[j] = new PointF(PotoksList[pi].Signals[i].RealPoints[j].X, PotoksList[pi].Signals[i].RealPoints[j].Y);
							}
						}
						else
						{
							for (int j = 0; j < PotoksList[pi].Signals[i].RealPoints.Count; j++)
							{
								GZ.StructOb.SignalsSeriesList[seriesIndex].AlRealPoints[j] = new PointF(PotoksList[pi].Signals[i].RealPoints[j].X, PotoksList[pi].Signals[i].RealPoints[j].Y);
							}
						}
					}
				}
				catch (Exception e)
				{
					gd.ErrorsLog.Add(e.ToString());
				}
				try
				{
					// Sets the data type for contact and signal kinds. DeistvValue was already set
					// above, and other kinds keep whatever CopySeriesFromPotok produced.
					// seriesIndex advances only when this block completes, so a failure here makes
					// the next signal reuse the same slot.
					switch (PotoksList[pi].Signals[i].SignalType)
					{
					case Potok.StructurePotok.Signal.type.contact:
						GZ.StructOb.SignalsSeriesList[seriesIndex].dattype = GraphikaZones.Structures.Series.DataType.Contact;
						Potok.FindFirstSignalPotok(PotoksList);
						break;
					case Potok.StructurePotok.Signal.type.signal:
						GZ.StructOb.SignalsSeriesList[seriesIndex].dattype = GraphikaZones.Structures.Series.DataType.Signal;
						break;
					}
					seriesIndex++;
				}
				catch (Exception e)
				{
					gd.ErrorsLog.Add(e.ToString());
				}
			}
			// RegSeriesList becomes a new list that holds the same series objects.
			GZ.StructOb.RegSeriesList = GZ.StructOb.SignalsSeriesList.ToList();
			SetNRegions(true, true, false);
			// After this check, LanPotokRecived is true in every case.
			if (!LanPotokRecived || GZ.graphika_data_type == GraphikaZones.GraphikDataType.Bank)
			{
				LanPotokRecived = true;
			}
			for (int i = 0; i < RegionsList.Count; i++)
			{
				// For the first received counts (FirstCountRecieved at most 2), each region's
				// visible range is reset to its full archive rectangle.
				if (FirstCountRecieved <= 2)
				{
					RegionsList[i].MaxMinCoordsInRegion = RegionsList[i].ArchiveRectangle;
				}
			}
		}

		/// <summary>
		/// For each series, finds runs of at least two consecutive samples with Y exactly 0. Each
		/// run adds two points: the run's first X with Y=1, and its last X with Y=-1. Example: Y =
		/// 3,0,0,0,5,0,7 yields one run over indexes 1..3; the lone zero at index 5 is ignored.
		/// Series with no points are skipped and keep their old AllZeroPoints.
		/// </summary>
		public void FindSignalPointsArea()
		{
			if (RegionsList.Count <= 0)
			{
				return;
			}
			for (int i = 0; i < GZ.StructOb.SignalsSeriesList.Count; i++)
			{
				if (GZ.StructOb.SignalsSeriesList[i].AlRealPoints.Count <= 0)
				{
					continue;
				}
				GZ.StructOb.SignalsSeriesList[i].AllZeroPoints.Clear();
				List<List<int>> zeroRanges = new List<List<int>>();
				bool inZeroRange = false;
				if (GZ.StructOb.SignalsSeriesList[i].AlRealPoints.Count > 0)
				{
					zeroRanges.Add(new List<int>());
				}
				for (int j = 0; j < GZ.StructOb.SignalsSeriesList[i].AlRealPoints.Count; j++)
				{
					if (GZ.StructOb.SignalsSeriesList[i].AlRealPoints[j].Y == 0f)
					{
						inZeroRange = true;
						zeroRanges.Last().Add(j);
						continue;
					}
					if (inZeroRange)
					{
						zeroRanges.Add(new List<int>());
					}
					inZeroRange = false;
				}
				// Any nonzero sample closes the current run and opens a new, empty list. Lists
				// with one entry or none are dropped here.
				IEnumerable<List<int>> longRanges = zeroRanges.Where((List<int> range) => range.Count > 1);
				foreach (List<int> item in longRanges)
				{
					int firstIndex = item.First();
					GZ.StructOb.SignalsSeriesList[i].AllZeroPoints.Add(new PointF(GZ.StructOb.SignalsSeriesList[i].AlRealPoints[firstIndex].X, 1f));
					int lastIndex = item.Last();
					GZ.StructOb.SignalsSeriesList[i].AllZeroPoints.Add(new PointF(GZ.StructOb.SignalsSeriesList[i].AlRealPoints[lastIndex].X, -1f));
				}
			}
		}

		/// <summary>
		/// Fills ArchiveRectangle from MaxMinCoordsCalc using the filters "I", "U", "cont" and
		/// "none". A single region takes whichever of the "I" and "U" rectangles is taller, and
		/// falls back to "none" if the height is 0. With several regions, region 0 uses "I" and
		/// region 1 uses "U". Region 1 takes region 0's rectangle when its own is narrower. Region
		/// 2 uses "cont". Regions past index 2 are not touched.
		/// </summary>
		private void MaxMinCoordsParameter()
		{
			for (int regionIndex = 0; regionIndex < RegionsList.Count; regionIndex++)
			{
				if (RegionsList.Count == 1)
				{
					RectangleF currentRect = GraphikaZones.Plot.MaxMinCoordsCalc(GZ, -1, GraphikaZones.GraphikDataType.Simple, "I", "none", false, default(RectangleF), false);
					RectangleF voltageRect = GraphikaZones.Plot.MaxMinCoordsCalc(GZ, -1, GraphikaZones.GraphikDataType.Simple, "U", "none", false, default(RectangleF), false);
					if (currentRect.Height > voltageRect.Height)
					{
						RegionsList[regionIndex].ArchiveRectangle = currentRect;
					}
					else
					{
						RegionsList[regionIndex].ArchiveRectangle = voltageRect;
					}
					if (RegionsList[regionIndex].ArchiveRectangle.Height == 0f)
					{
						RegionsList[regionIndex].ArchiveRectangle = GraphikaZones.Plot.MaxMinCoordsCalc(GZ, -1, GraphikaZones.GraphikDataType.Simple, "none", "none", false, default(RectangleF), false);
					}
				}
				if (RegionsList.Count > 1)
				{
					if (regionIndex == 0)
					{
						RegionsList[0].ArchiveRectangle = GraphikaZones.Plot.MaxMinCoordsCalc(GZ, -1, GraphikaZones.GraphikDataType.Simple, "I", "none", false, default(RectangleF), false);
					}
					if (regionIndex == 1)
					{
						RegionsList[1].ArchiveRectangle = GraphikaZones.Plot.MaxMinCoordsCalc(GZ, -1, GraphikaZones.GraphikDataType.Simple, "U", "none", false, default(RectangleF), false);
						if (RegionsList[1].ArchiveRectangle.Width < RegionsList[0].ArchiveRectangle.Width)
						{
							RegionsList[1].ArchiveRectangle = RegionsList[0].ArchiveRectangle;
						}
					}
					if (regionIndex == 2)
					{
						RegionsList[2].ArchiveRectangle = GraphikaZones.Plot.MaxMinCoordsCalc(GZ, -1, GraphikaZones.GraphikDataType.Simple, "cont", "none", false, default(RectangleF), false);
					}
				}
			}
		}

		private void RefreshPotoks(string PotokConvertType)
		{
		}

		/// <summary>
		/// Grid rectangles are recalculated before any points are converted, because the conversion
		/// uses SignalSetka. Only signal and contact kinds get panel points here.
		/// </summary>
		private void PointsAndSetkaRecalc()
		{
			SignalSetka.RecalcElements(RecalcType.RecalcRectangles, PotoksList);
			for (int i = 0; i < PotoksList.Count; i++)
			{
				if (SignalSetka.CanFixCoords)
				{
					PotoksList[i].OptimizeKxy(SignalSetka, SvPanel);
				}
				for (int j = 0; j < PotoksList[i].Signals.Count; j++)
				{
					if (PotoksList[i].Signals[j].SignalType == Potok.StructurePotok.Signal.type.signal || PotoksList[i].Signals[j].SignalType == Potok.StructurePotok.Signal.type.contact)
					{
						PotoksList[i].Signals[j].PointsOnPanel = GraphikaOsc.ConvertToPanelInRectPoints(PotoksList[i], j, SvPanel, SignalSetka, SignalsPartnersGuids.Count);
					}
				}
			}
		}

		private void vScrollBar1_Scroll(object sender, ScrollEventArgs e)
		{
			// The scroll fraction is multiplied by the scrollable height. Example: last region
			// bottom 1000, TopAllRegions 0 and a 500 px panel give a range of 600; half-way scroll
			// sets TopAllRegions to -300. The range is clamped to 0 when the content fits.
			double scrollPart = vScroll.Value / (double)vScroll.Maximum;
			double scrollRange = RegionsList.Last().PixelRectangleInPanel.Bottom - GZ.TopAllRegions - 0.8 * SvPanel.Height;
			if (scrollRange < 0.0)
			{
				scrollRange = 0.0;
			}
			GZ.TopAllRegions = -scrollPart * scrollRange;
			RefreshDrawPanel();
		}

		private void hScrollBar1_Scroll(object sender, ScrollEventArgs e)
		{
			// The grid, panel points, marker positions and VisibleRangeTime are recomputed only
			// when the value actually changed. Markers are moved one at a time through MovableInd,
			// which is cleared afterwards.
			if (e.OldValue != e.NewValue)
			{
				SignalSetka.RefreshScrollPosition(e.NewValue);
				SignalSetka.RecalcElements(RecalcType.Refresh, PotoksList);
				RecalcPointsOnPanel();
				for (int i = 0; i < Markers.MarksList.Count; i++)
				{
					Markers.MovableInd = i;
					Markers.ChangeRectangeLocation(RegionsList, Markers.MarksList[i].PixelCoord, false);
				}
				Markers.MovableInd = -1;
				VisibleRangeTime = new Tuple<double, double>(RegionsList[0].MaxMinCoordsInRegion.Left, RegionsList[0].MaxMinCoordsInRegion.Right);
			}
			if (TypePr == TypeProg.graphik)
			{
				GraphikaZones.Operations.CalcStartCoordAfterXscroll(hScroll.Maximum, e.NewValue, RegionsList);
			}
			RefreshDrawPanel();
		}

		private void ZoomMinusY_Click(object sender, EventArgs e)
		{
			if (TypePr == TypeProg.graphik)
			{
				foreach (GraphikaZones.Structures.SetkaStructure.SetkaRegion regions in RegionsList)
				{
					// Each region's height share becomes its current pixel height divided by 1.2,
					// over the panel height. Example: 300 px in a 600 px panel gives 250/600,
					// about 0.417.
					float height = regions.PixelRectangleInPanel.Height;
					if (height < 70f)
					{
						height = 70f;
					}
					height = regions.PixelRectangleInPanel.Height / 1.2f;
					regions.ProcentOfHeight = height / SvPanel.Height;
				}
				RefreshDrawPanel();
				SetverticallScroll();
			}
		}

		private void ZoomPlusY_Click(object sender, EventArgs e)
		{
			if (TypePr == TypeProg.graphik)
			{
				foreach (GraphikaZones.Structures.SetkaStructure.SetkaRegion regions in RegionsList)
				{
					// Adds 15 px before growing by 1.2, so even tiny regions get bigger. Example:
					// 300 px becomes 378 px, which is 0.63 of a 600 px panel.
					float height = regions.PixelRectangleInPanel.Height + 15f;
					height *= 1.2f;
					regions.ProcentOfHeight = height / SvPanel.Height;
				}
				RefreshDrawPanel();
				SetverticallScroll();
			}
		}

		protected void OnPropertyChanged(string name)
		{
			// The handler is copied to a local first, so an unsubscribe between the null check and
			// the call cannot leave it null.
			PropertyChangedEventHandler propertyChangedEventHandler = PropertyChanged;
			if (propertyChangedEventHandler != null)
			{
				propertyChangedEventHandler(this, new PropertyChangedEventArgs(name));
			}
		}

		private void ZoomMinusX_Click(object sender, EventArgs e)
		{
			if (TypePr == TypeProg.graphik)
			{
				for (int i = 0; i < RegionsList.Count; i++)
				{
					// Every region is zoomed out. SetHScroll then resizes the scrollbar to the new
					// visible range before the redraw.
					GraphikaZones.Operations.Zoom(RegionsList, i, GraphikaZones.Operations.ZoomType.ZoomXout, -1);
				}
				SetHScroll();
				RefreshDrawPanel();
			}
		}

		private void ZoomPlusX_Click(object sender, EventArgs e)
		{
			if (TypePr == TypeProg.graphik)
			{
				for (int i = 0; i < RegionsList.Count; i++)
				{
					GraphikaZones.Operations.Zoom(RegionsList, i, GraphikaZones.Operations.ZoomType.ZoomXin, -1);
				}
				SetHScroll();
				RefreshDrawPanel();
			}
		}

		/// <summary>
		/// Sizes the horizontal scrollbar so its range reflects the ratio of archive width to
		/// visible width on region 0.
		/// </summary>
		private void SetHScroll()
		{
			double archiveLeft = RegionsList[0].ArchiveRectangle.Left;
			double archiveWidth = RegionsList[0].ArchiveRectangle.Width;
			double visibleLeft = RegionsList[0].MaxMinCoordsInRegion.Left;
			double visibleWidth = RegionsList[0].MaxMinCoordsInRegion.Width;
			VisibleRangeTime = new Tuple<double, double>(RegionsList[0].MaxMinCoordsInRegion.Left, RegionsList[0].MaxMinCoordsInRegion.Right);
			// Requests 500 × archive width / visible width, and any resulting Maximum is capped at
			// 1000. In full view the ratio is 1, giving 500, so the bar is hidden. The bar shows
			// only when zoomed in.
			int maximum = (int)(500.0 * archiveWidth / visibleWidth);
			ChangeScrollValueM(hScroll, maximum, true, true);
			if (hScroll.Maximum > 1000)
			{
				hScroll.Maximum = 1000;
			}
			if (hScroll.Maximum > 500)
			{
				ChangeScrollVis(true, hScroll);
			}
			else
			{
				ChangeScrollVis(false, hScroll);
			}
			// Places the thumb at the visible window's centre relative to the archive start.
			// Example: archive 0..10 and visible 2..4 request a maximum of 2500, capped to 1000;
			// the centre at 3 gives a position of 300.
			int position = (int)Math.Round((visibleWidth / 2.0 + visibleLeft - archiveLeft) / archiveWidth * hScroll.Maximum);
			ChangeScrollValueM(hScroll, position, false, true);
			GraphikaZones.Operations.CalcStartCoordAfterXscroll(hScroll.Maximum, hScroll.Value, RegionsList);
		}

		/// <summary>
		/// Unlike PointsAndSetkaRecalc, this converts the points of every signal regardless of its
		/// kind.
		/// </summary>
		private void RecalcPointsOnPanel()
		{
			for (int i = 0; i < PotoksList.Count; i++)
			{
				for (int j = 0; j < PotoksList[i].Signals.Count; j++)
				{
					PotoksList[i].Signals[j].PointsOnPanel = GraphikaOsc.ConvertToPanelInRectPoints(PotoksList[i], j, SvPanel, SignalSetka, SignalsPartnersGuids.Count);
				}
			}
		}

		private void ZoomRavnoX_Click(object sender, EventArgs e)
		{
			if (TypePr == TypeProg.graphik)
			{
				// Regions are realigned, the horizontal bar is hidden and VisibleRangeTime is set
				// to (-1,-1) before the redraw.
				VirovnRegions(true);
				ChangeScrollVis(false, hScroll);
				VisibleRangeTime = new Tuple<double, double>(-1.0, -1.0);
				RefreshDrawPanel();
			}
		}
	}
}
