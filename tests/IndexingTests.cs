/*
 * Drives the Indexing form end to end, with each test working in a fresh temp folder that holds a
 * three-word two-dimensional codebook and BinaryFormatter feature lists. Every form runs on one
 * shared STA thread, fed through a queue, and OnUiThread blocks the test until its queued action
 * has finished. Calculate reaches the form's private boxes, button and label by reflection and
 * clicks Calculate. A timer closes each message box it finds, records the captions and reads
 * label4 once the button is enabled again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Two forms drawn on two threads at once crash libgdiplus under Mono.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Demo_Framework.Tests
{
    public class IndexingTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own random folder,
        /// which Dispose removes.
        /// </summary>
        readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly string codebookPath, featuresDir, outDir;

        public IndexingTests()
        {
            codebookPath = Path.Combine(root, "words.cb");
            featuresDir = Directory.CreateDirectory(Path.Combine(root, "features")).FullName;
            outDir = Directory.CreateDirectory(Path.Combine(root, "out")).FullName;
            // The words are (0,0), (10,0) and (0,10) at indices 0, 1 and 2, and each expected
            // histogram below counts features per word in this order.
            Save(codebookPath, new double[][] { new double[] { 0, 0 }, new double[] { 10, 0 }, new double[] { 0, 10 } });
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        static void Save(string path, object graph)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create))
            {
                new BinaryFormatter().Serialize(fs, graph);
            }
        }

        /// <summary>
        /// Mono's WinForms hands posted work to a control of the first thread that made a form, so
        /// every form in the run lives on this one thread, as in the program itself.
        /// </summary>
        static readonly BlockingCollection<Action> uiWork = StartUiThread();

        static BlockingCollection<Action> StartUiThread()
        {
            BlockingCollection<Action> queue = new BlockingCollection<Action>();
            // Actions run one at a time in the order they were queued; nothing completes the
            // queue, so the thread lives for the whole run, and IsBackground keeps it from holding
            // the process open.
            Thread ui = new Thread(() => { foreach (Action action in queue.GetConsumingEnumerable()) action(); });
            ui.IsBackground = true;
            // WinForms needs an STA thread, and the apartment can only be set before Start.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            return queue;
        }

        static void OnUiThread(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                // The catch keeps a failing action from escaping the consumer loop and ending the
                // shared thread, which would leave every later test waiting forever.
                uiWork.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    // Set comes after the catch, so the waiting test always wakes, whether the
                    // action failed or not.
                    done.Set();
                });
                done.Wait();
            }
            // Capture then Throw rethrows on the test thread with the original stack trace, so
            // xUnit reports where the failure happened.
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        static T Field<T>(Indexing form, string name)
        {
            // The name must match a private instance field of Indexing; for any other name
            // GetField returns null and this line throws.
            return (T)typeof(Indexing).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>
        /// Runs the form as Program.Main does, fills the three path boxes and clicks Calculate,
        /// closing each message box; returns the boxes' captions and what label4 showed at the end,
        /// or null where Calculate stayed disabled for 30 seconds.
        /// </summary>
        List<string> Calculate(string codebook, out string count)
        {
            List<string> captions = new List<string>();
            // Both results are written on the UI thread and read only after OnUiThread's wait
            // returns.
            string shown = null;
            OnUiThread(() =>
            {
                Indexing form = new Indexing();
                Field<TextBox>(form, "textPathCDBook").Text = codebook;
                Field<TextBox>(form, "textPathDescs").Text = featuresDir;
                Field<TextBox>(form, "textPathVWs").Text = outDir;
                Button calc = Field<Button>(form, "buttonCalc");
                // If the click opens a modal box, ticks fire inside its loop while clicked is
                // still false, so boxes get closed but the form stays open.
                bool clicked = false;
                int ticks = 0;
                // At 50 ms per tick, 600 ticks give the 30-second limit.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    // ToList takes a snapshot because Close removes forms from OpenForms during
                    // the loop.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                    {
                        captions.Add(box.Text);
                        box.Close();
                    }
                    // The run ends once the button is enabled again or 600 ticks pass, and only
                    // when the form is the last open form.
                    if (clicked && (calc.Enabled || ++ticks > 600) && Application.OpenForms.Count == 1)
                    {
                        timer.Stop();
                        // A null count marks a timeout, so the count assertion fails instead of
                        // reading a label mid-run.
                        shown = calc.Enabled ? Field<Label>(form, "label4").Text : null;
                        form.Close();
                    }
                };
                form.Shown += (s, e) =>
                {
                    // The timer starts before the click so that boxes opened during the click are
                    // closed too.
                    timer.Start();
                    calc.PerformClick();
                    clicked = true;
                };
                // Run pumps messages until the tick handler closes the form, then returns and lets
                // OnUiThread signal the waiting test.
                Application.Run(form);
            });
            count = shown;
            return captions;
        }

        [Fact]
        public void EuclideanDistanceMeasuresEqualLengthsAndRefusesOthers()
        {
            OnUiThread(() =>
            {
                using (Indexing form = new Indexing())
                {
                    // The differences are 3 and 4, so the distance is sqrt(9 + 16) = 5.
                    Assert.Equal(5.0, form.EuclideanDistance(new double[] { 1, 2 }, new double[] { 4, 6 }));
                    Assert.Throws<ArgumentException>(() => form.EuclideanDistance(new double[] { 1, 2 }, new double[] { 1, 2, 3 }));
                }
            });
        }

        [Fact]
        public void CalculateSavesEachGoodImagesHistogram()
        {
            // {5,0} lies as far from word 0 as from word 1: the tie goes to the lower index.
            Save(Path.Combine(featuresDir, "img1.SurfCEDDList"),
                new List<double[]> { new double[] { 1, 1 }, new double[] { 9, 1 }, new double[] { 5, 0 } });
            // (0,9) and (0,11) are each 1 from word 2, and (10,1) is 1 from word 1, which gives
            // {0,1,2}; img1's SiftEHD points (10,1) and (9,0) both fall to word 1, giving {0,2,0}.
            Save(Path.Combine(featuresDir, "img2.SurfCEDDList"),
                new List<double[]> { new double[] { 0, 9 }, new double[] { 0, 11 }, new double[] { 10, 1 } });
            // A second kind for img1 is saved under its own kind, beside the first.
            Save(Path.Combine(featuresDir, "img1.SiftEHDList"), new List<double[]> { new double[] { 10, 1 }, new double[] { 9, 0 } });
            // This name lacks the List ending, so it is neither counted nor written.
            Save(Path.Combine(featuresDir, "other.txt"), new List<double[]> { new double[] { 0, 0 } });

            string count;
            Assert.Equal(new[] { "Success!" }, Calculate(codebookPath, out count));

            // The three List files give three images, and all three are saved under their names
            // with List dropped.
            Assert.Equal("3/3", count);
            Assert.Equal(new[] { "img1.SiftEHD", "img1.SurfCEDD", "img2.SurfCEDD" },
                Directory.GetFiles(outDir).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal));
            foreach (var expected in new[] { Tuple.Create("img1.SurfCEDD", new double[] { 2, 1, 0 }),
                Tuple.Create("img1.SiftEHD", new double[] { 0, 2, 0 }), Tuple.Create("img2.SurfCEDD", new double[] { 0, 1, 2 }) })
            {
                using (FileStream fs = new FileStream(Path.Combine(outDir, expected.Item1), FileMode.Open))
                {
                    Assert.Equal(expected.Item2, (double[])new BinaryFormatter().Deserialize(fs));
                }
            }
        }

        [Fact]
        public void CalculateReportsImagesThatFail()
        {
            Save(Path.Combine(featuresDir, "img1.SurfCEDDList"), new List<double[]> { new double[] { 1, 1 } });
            // A three-component feature can't be measured against the two-component words.
            Save(Path.Combine(featuresDir, "long.SurfCEDDList"), new List<double[]> { new double[] { 1, 2, 3 } });
            // This list holds strings, not double arrays.
            Save(Path.Combine(featuresDir, "refused.SurfCEDDList"), new List<string> { "0" });

            string count;
            Assert.Equal(new[] { "Error!!" }, Calculate(codebookPath, out count));
            // Only img1 succeeds out of three, and a single error box reports the two failures.
            Assert.Equal("1/3", count);
            Assert.Equal(new[] { "img1.SurfCEDD" }, Directory.GetFiles(outDir).Select(Path.GetFileName));
        }

        [Fact]
        public void CalculateStopsOnAnInvalidPathOrCodebook()
        {
            string count;
            Save(Path.Combine(featuresDir, "img1.SurfCEDDList"), new List<double[]> { new double[] { 1, 1 } });
            Assert.Equal(new[] { "Error!!" }, Calculate("", out count));
            // The label keeps its designer text, so no count was shown.
            Assert.Equal("label4", count);
            Assert.Empty(Directory.GetFiles(outDir));

            File.Delete(Path.Combine(featuresDir, "img1.SurfCEDDList"));
            // The features folder now has no List file at all.
            Save(Path.Combine(featuresDir, "other.txt"), new List<double[]> { new double[] { 1, 1 } });
            Assert.Equal(new[] { "Error!!" }, Calculate(codebookPath, out count));
            Assert.Empty(Directory.GetFiles(outDir));

            // A codebook that is not a BinaryFormatter stream: the buttons come back.
            Save(Path.Combine(featuresDir, "img1.SurfCEDDList"), new List<double[]> { new double[] { 1, 1 } });
            File.WriteAllBytes(codebookPath, new byte[] { 1, 2, 3 });
            Assert.Equal(new[] { "Error!!" }, Calculate(codebookPath, out count));
            // Nothing was counted, though one List file is present.
            Assert.Equal("0/0", count);
            Assert.Empty(Directory.GetFiles(outDir));
        }
    }
}
