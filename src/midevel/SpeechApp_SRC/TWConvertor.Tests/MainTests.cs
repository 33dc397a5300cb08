/*
 * Tests the Main form without showing it, reaching its private fields, controls and handlers
 * through reflection. Each test disposes the form through using. The conversion test writes small
 * WAV files to a temporary folder and checks that only their sample bytes reach the .tw files.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace TWConvertor.Tests {
    public class MainTests {
        /// <summary>
        /// If a member name is misspelled, GetField or GetMethod returns null, so the call that
        /// follows throws.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static object Field(Main main, string name) {
            return typeof(Main).GetField(name, Private).GetValue(main);
        }

        static void Call(Main main, string name, params object[] args) {
            typeof(Main).GetMethod(name, Private).Invoke(main, args);
        }

        /// <summary>
        /// Adds the names straight to the list box so each test starts with items already present.
        /// </summary>
        static Main WithItems(params string[] items) {
            Main main = new Main();
            ((ListBox)Field(main, "lst")).Items.AddRange(items);
            return main;
        }

        [Fact]
        public void SelectAllSelectsEveryItemAndCountsThem() {
            using (Main main = WithItems("a.wav", "b.wav", "c.wav")) {
                // The handler gets a null sender; three items should give three selections and a
                // label showing the count 3.
                Call(main, "btn_SA_Click", null, EventArgs.Empty);
                Assert.Equal(3, ((ListBox)Field(main, "lst")).SelectedItems.Count);
                Assert.Equal("已经选择了3个文件", ((Label)Field(main, "lb_count")).Text);
            }
        }

        [Fact]
        public void DelAloneRemovesTheSelectedItemsOnly() {
            using (Main main = WithItems("a.wav", "b.wav", "c.wav")) {
                ListBox lst = (ListBox)Field(main, "lst");
                lst.SetSelected(0, true);
                lst.SetSelected(2, true);
                // Backspace must leave all three items; only Delete removes the selected indices 0
                // and 2, which leaves b.wav.
                Call(main, "dlt", lst, new PreviewKeyDownEventArgs(Keys.Back));
                Assert.Equal(3, lst.Items.Count);
                Call(main, "dlt", lst, new PreviewKeyDownEventArgs(Keys.Delete));
                Assert.Equal(new object[] { "b.wav" }, lst.Items.Cast<object>());
            }
        }

        /// <summary>
        /// Writes a 44-byte PCM header (chunk size 36 plus data length, mono, 8000 Hz, 16 bits)
        /// followed by the raw samples.
        /// </summary>
        static void WriteWav(string file, byte[] samples) {
            using (BinaryWriter w = new BinaryWriter(File.Create(file))) {
                w.Write("RIFF".ToCharArray()); w.Write(36 + samples.Length); w.Write("WAVE".ToCharArray());
                w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
                w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(samples.Length); w.Write(samples);
            }
        }

        [Fact]
        public void SaveWritesOneTwNamedAfterEachWavIntoTheChosenFolder() {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string outdir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outdir);
            try {
                WriteWav(Path.Combine(dir, "one.wav"), new byte[] { 1, 2, 3, 4 });
                // The upper-case extension checks that the output is still named two.tw.
                WriteWav(Path.Combine(dir, "two.WAV"), new byte[] { 5, 6 });
                using (Main main = new Main()) {
                    // Sets the private output folder directly instead of going through a folder
                    // dialog.
                    typeof(Main).GetField("path", Private).SetValue(main, outdir);
                    Call(main, "ConvetItem", Path.Combine(dir, "one.wav"));
                    Call(main, "ConvetItem", Path.Combine(dir, "two.WAV"));
                }
                Assert.Equal(new[] { "one.tw", "two.tw" }, Directory.GetFiles(outdir).Select(Path.GetFileName).OrderBy(f => f));
                // Each output must equal the data bytes alone, so the header must be dropped.
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, File.ReadAllBytes(Path.Combine(outdir, "one.tw")));
                Assert.Equal(new byte[] { 5, 6 }, File.ReadAllBytes(Path.Combine(outdir, "two.tw")));
            }
            finally {
                // The recursive delete clears the folder even when an assertion fails.
                Directory.Delete(dir, true);
            }
        }
    }
}
