/*
 * Checks BrilaTix's general helpers outside the particle model: the Waveform sample buffer,
 * DataSetManager's row scan of a DataSet, the message and progress forms, the text-to-number
 * converters, the file, path and list helpers, and the round trip between .NET strings and engine
 * strings. Each test builds its own input in memory or in one temporary file, calls the helpers in
 * the order they need and checks the results with xUnit asserts.
 */
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;
using BrilaTix;
using BrilaTix.VisualCreator;
using Xunit;

namespace BrilaTix.Tests
{
    public class GeneralTests
    {
        [Fact]
        public void WaveformSamplesDurationAndPeak()
        {
            // With these arguments the test expects 600 samples, indices 0 to 599, so the write at
            // 600 is dropped and reads at 600 or -1 give 0 rather than throwing.
            Waveform wave = new Waveform(2, 100, 3);
            wave[10] = 1200;
            wave[20] = -32768;
            wave[600] = 5;

            Assert.Equal(600, wave.WaveformLength);
            Assert.Equal(3000, wave.WaveformDuration);
            Assert.Equal(1200, wave[10]);
            Assert.Equal(0, wave[600]);
            Assert.Equal(0, wave[-1]);
            // The peak is checked only after ComputeMaxAbsoluteValue runs, and it is the largest
            // absolute sample: -32768 gives 32768, which beats 1200.
            wave.ComputeMaxAbsoluteValue();
            Assert.Equal(32768, wave.MaxAbsoluteValue);

            // A default Waveform is empty, and length, duration and peak are all expected to be 0.
            Waveform empty = new Waveform();
            Assert.Equal(0, empty.WaveformLength);
            Assert.Equal(0, empty.WaveformDuration);
            empty.ComputeMaxAbsoluteValue();
            Assert.Equal(0, empty.MaxAbsoluteValue);
        }

        [Fact]
        public void DataSetManagerScansRows()
        {
            DataSet data = new DataSet();
            DataTable events = data.Tables.Add("EVENTS");
            events.Columns.Add("Time");
            events.Columns.Add("Effect");
            events.Rows.Add("100", "Peony");
            events.Rows.Add("250", "Comet");

            // GetDataSet later returns the same instance, so OpenExisting wraps the given DataSet
            // itself; BeginScan puts the cursor on the first row before any GetItem call.
            using (DataSetManager manager = new DataSetManager())
            {
                manager.OpenExisting(data);
                manager.SetActiveTable("EVENTS");
                manager.BeginScan();
                Assert.Equal("100", manager.GetItem("Time"));
                Assert.Equal("Peony", manager.GetItem(1));
                Assert.True(manager.NextRow());
                Assert.Equal("Comet", manager.GetItem("Effect"));
                // An unknown column name and a column index past the two columns both read as an
                // empty string.
                Assert.Equal("", manager.GetItem("Height"));
                Assert.Equal("", manager.GetItem(2));
                Assert.False(manager.NextRow());
                manager.SetActiveTable(0);
                manager.BeginScan();
                Assert.Equal("100", manager.GetItem(0));
                Assert.Same(data, manager.GetDataSet());
            }
        }

        [Fact]
        public void MessageFormsAndProgressBar()
        {
            // The message comes first and the caption second: the caption becomes the form title,
            // and the message becomes the text of the control named label.
            using (Form message = Messages.CreateMessageForm("Loading the show", "BrilaTix"))
            {
                Assert.Equal("BrilaTix", message.Text);
                Assert.Equal("Loading the show", message.Controls["label"].Text);
                Assert.True(message.ClientSize.Width > 100);
                Messages.SetProgressBarValue(50, message);
            }
            using (Form progress = Messages.CreateProgressMessageForm("Saving", "BrilaTix"))
            {
                Messages.SetProgressBarValue(40, progress);
                Assert.Equal(40, (progress.Controls["progressBar"] as ProgressBar).Value);
            }
        }

        [Fact]
        public void ConversionsGiveZeroForBadInput()
        {
            Assert.Equal(42, General.ToInt32("42"));
            // Bad input gives 0 instead of an exception: trailing letters, a value past the int
            // range (99999999999 is over 2147483647) and null.
            Assert.Equal(0, General.ToInt32("4x"));
            Assert.Equal(0, General.ToInt32("99999999999"));
            Assert.Equal(0, General.ToInt32(null));
            Assert.Equal(1.5f, General.ToFloat("1.5"));
            Assert.Equal(0f, General.ToFloat("one"));
            Assert.Equal(0f, General.ToFloat(null));
            // Hex text is read without a 0x prefix and in lower case; ToHexString writes upper
            // case padded with zeros to the width, so 10 at width 6 is 00000A.
            Assert.Equal(0xFF8000, General.ToHexInt("ff8000"));
            Assert.Equal(0, General.ToHexInt(""));
            Assert.Equal("FF8000", General.ToHexString(0xFF8000, 6));
            Assert.Equal("00000A", General.ToHexString(10, 6));
            Assert.Equal(0xFF8000, General.ToHexInt(General.ToHexString(0xFF8000, 6)));
        }

        [Fact]
        public void FilesPathsAndLists()
        {
            // A random name in the temp folder keeps the test file apart from any existing one; it
            // is deleted once the existence checks are done.
            string dir = Path.GetTempPath();
            string file = Path.Combine(dir, Path.GetRandomFileName());
            File.WriteAllText(file, "x");

            Assert.True(General.FileExist(file));
            Assert.False(General.FileExist(file + ".missing"));
            Assert.False(General.FileExist(""));
            Assert.False(General.FileExist(null));
            Assert.False(General.IsADirectory(file));
            Assert.True(General.IsADirectory(dir));
            File.Delete(file);

            Assert.Equal("tower.3ds", General.GetFilename("C:\\models\\tower.3ds"));
            Assert.Equal("tower.3ds", General.GetFilename("tower.3ds"));
            Assert.EndsWith("\\", General.GetPath(file));

            ArrayList list = new ArrayList();
            // Duplicates are matched without regard to case, so PEONY is skipped, the first
            // spelling stays and insertion order is kept.
            General.AddUniqueStringToList(list, "Peony");
            General.AddUniqueStringToList(list, "PEONY");
            General.AddUniqueStringToList(list, "Willow");
            Assert.Equal(new object[] { "Peony", "Willow" }, list.ToArray());

            System.Drawing.Bitmap bitmap = General.GetBitmapFromIcon(System.Drawing.SystemIcons.Application);
            Assert.Equal(System.Drawing.SystemIcons.Application.Width, bitmap.Width);
        }

        [Fact]
        public unsafe void EngineStringRoundTrip()
        {
            MiveBex_Framework.Collections.String* s = (MiveBex_Framework.Collections.String*)General.NETString_To_PGString("Crossette");
            Assert.Equal("Crossette", General.PGString_To_NETString(s));
            General.NETString_To_PGString("Palm", s);
            Assert.Equal("Palm", General.PGString_To_NETString(s));
            General.NETString_To_PGString(null, s);
            Assert.Equal("", General.PGString_To_NETString(s));
            // The string came from the Module1 allocator, so PGString_Delete frees its characters
            // and then the string itself.
            Module1.PGString_Delete(s);
        }
    }
}
