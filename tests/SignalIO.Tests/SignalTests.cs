using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Threading;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Channel;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using PelreLin.DranoVel.SignalIO.Sequence;
using Xunit;

namespace SignalIO.Tests
{
    public class SignalTests
    {
        private static XyPointSequence Sequence(string name, int capacity, params double[] ys)
        {
            var sequence = new XyPointSequence(name, capacity);
            for (int i = 0; i < ys.Length; i++)
                sequence.Append((double)i, ys[i]);
            return sequence;
        }

        [Fact]
        public void ScopeSavedAsXmlLoadsWithItsSequencesAndChannelSettings()
        {
            var scope = new XyOscilloscope("Scope1", 2);
            scope.SetSequence(Sequence("Speed", 10, 1.5, -2.25, 3), 0);
            scope.GetChannel(0).Color = System.Drawing.Color.Red;
            scope.GetChannel(1).IsEnable = false;
            string path = Path.Combine(Path.GetTempPath(), "scope-" + Guid.NewGuid());

            scope.SaveAsXml(path);
            var loaded = XyOscilloscope.LoadFromXml(path);
            File.Delete(path + ".xml");

            Assert.Equal(2, loaded.MaxChannelNumber);
            var sequence = loaded.GetSequence("Speed");
            Assert.Equal(new IComparable[] { 1.5, -2.25, 3.0 }, sequence.YValues.ToArray());
            Assert.Equal(System.Drawing.Color.Red.ToArgb(), loaded.GetChannel(0).Color.ToArgb());
            Assert.False(loaded.GetChannel(1).IsEnable);
        }

        [Fact]
        public void SampleAppendedToAChannelIsReportedByTheScopeWithTheChannelAsSender()
        {
            var scope = new XyOscilloscope("Scope2", 1);
            var sequence = new XyPointSequence("Torque", 100);
            scope.SetSequence(sequence, 0);
            var seen = new List<(object, SequenceChangedEventArgs)>();
            scope.SequenceChanged += (s, e) => seen.Add((s, e));

            sequence.Append(0.0, 1.0);
            sequence.Append(1.0, 2.0);

            Assert.Equal(2, seen.Count);
            Assert.Same(scope.GetChannel(0), seen[1].Item1);
            Assert.Equal(SequenceChangedAction.Append, seen[1].Item2.SequenceChangedAction);
            Assert.Equal(1, seen[1].Item2.ChangeStartIndex);
        }

        [Fact]
        public void ScopeLoadedFromXmlReportsSamplesAppendedToItsChannels()
        {
            var scope = new XyOscilloscope("Scope3", 1);
            scope.SetSequence(Sequence("Speed", 10, 1), 0);
            string path = Path.Combine(Path.GetTempPath(), "scope-" + Guid.NewGuid());
            scope.SaveAsXml(path);
            var loaded = XyOscilloscope.LoadFromXml(path);
            File.Delete(path + ".xml");
            var seen = new List<object>();
            loaded.SequenceChanged += (s, e) => seen.Add(s);

            loaded.GetSequence("Speed").Append(1.0, 2.0);

            Assert.Same(loaded.GetChannel(0), Assert.Single(seen));
        }

        [Fact]
        public void ExportedCsvHasAHeaderColumnForEveryDataColumn()
        {
            var scope = new XyOscilloscope("Scope4", 2);
            scope.SetSequence(Sequence("Speed", 10, 1, 2), 1);
            string path = Path.Combine(Path.GetTempPath(), "scope-" + Guid.NewGuid() + ".csv");

            Assert.True(scope.ExportCSV(path));
            string[] lines = File.ReadAllLines(path);
            File.Delete(path);

            Assert.Equal(3, lines[0].Split(',').Length);
            Assert.Equal(new[] { "=\"0\"", "NULL", "1" }, lines[1].Split(','));
        }

        [Fact]
        public void FullSequenceDropsItsOldestSamples()
        {
            var sequence = Sequence("Ring", 3, 1, 2, 3, 4, 5);

            Assert.Equal(3, sequence.Count);
            Assert.Equal(new[] { 3.0, 4.0, 5.0 }, sequence.YValues.ToArray());
            Assert.Equal(new[] { 4.0, 5.0 }, sequence.GetLastYRange(2));
        }

        [Fact]
        public void HeldAppendsAreReportedAsOneBatchAtTheMaxCount()
        {
            var sequence = new XyPointSequence("Batch", 100) { SequenceAddedEventMaxDelayTime = 60000, SequenceAddedEventMaxCount = 3 };
            var seen = new List<SequenceChangedEventArgs>();
            sequence.SequenceChanged += (s, e) => seen.Add(e);

            for (int i = 0; i < 5; i++)
                sequence.Append((double)i, (double)i);
            sequence.Dispose();

            var batch = Assert.Single(seen);
            Assert.Equal(0, batch.ChangeStartIndex);
            Assert.Equal(3, batch.ChangeCount);
        }

        [Fact]
        public void ValueCheckerFiresOnTheRisingEdgeAfterDelayCountSamples()
        {
            var checker = new ValueChecker<double>
            {
                IsEnable = true,
                CompareYValue = 5,
                CompareOperatorType = ValueCheckerOperatorType.RisingEdge,
                StopCondCaptureType = StopCondCaptureType.Points,
                DelayCount = 2,
            };
            int fired = 0;
            checker.ConditionSatisfied += (s, e) => fired++;
            checker.Reset();

            foreach (var value in new double[] { 6, 4, 6, 1, 1 })
                checker.AppendCompareValue(value);
            Assert.Equal(0, fired);

            checker.AppendCompareValue(1);
            Assert.Equal(1, fired);
        }

        [Fact]
        public void TriggerConditionSeesOnlyTheCrossingSample()
        {
            var rising = new LogicalConditionItem(0) { IsEnable = true, CompareValue = 5, CompareOperator = ValueCheckerOperatorType.RisingEdge };
            var falling = new LogicalConditionItem(1) { IsEnable = true, CompareValue = 5, CompareOperator = ValueCheckerOperatorType.FallingEdge };

            Assert.Equal(new[] { false, true, false }, new double[] { 4, 6, 7 }.Select(rising.CheckCondition).ToArray());
            Assert.Equal(new[] { false, true, false }, new double[] { 6, 4, 3 }.Select(falling.CheckCondition).ToArray());
        }

        [Fact]
        public void FftScopeShowsTheSignalFrequency()
        {
            const int rate = 64;
            var signal = Enumerable.Range(0, 64).Select(i => new Complex(Math.Sin(2 * Math.PI * 8 * i / rate), 0)).ToArray();

            var fft = new FftOscilloscope(new List<Complex[]> { signal }, rate);

            var spectrum = fft.GetChannel(0).Sequence;
            Assert.Equal(32, spectrum.Count);
            int peak = Enumerable.Range(0, spectrum.Count).OrderByDescending(i => (double)spectrum.GetY(i)).First();
            Assert.Equal(8.0, (double)spectrum.GetX(peak), 6);
        }
    }
}
