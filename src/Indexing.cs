/*
 * Builds a bag-of-visual-words index: the user picks a codebook file, a folder of descriptor list
 * files and an output folder, and Calculate turns each descriptor file into a histogram that it
 * saves in the output folder. buttonCalc_Click checks the three paths and loads the codebook
 * through DescriptorBinder. It then starts one task per file, and each task runs createVisualWord
 * on a copy of the codebook. createVisualWord assigns each descriptor to its nearest codebook row
 * by EuclideanDistance and counts the hits. Continuations report progress on the UI thread, and a
 * final continuation reports the timing and any failures and re-enables the controls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Demo_Framework
{
    public partial class Indexing : Form
    {
        /// <summary>
        /// Its token is passed to every task and continuation that Calculate starts, so a task
        /// whose token is cancelled before it starts does not run.
        /// </summary>
        CancellationTokenSource tokenSource = new CancellationTokenSource();
        /// <summary>
        /// A file in the descriptor folder is indexed only if its extension matches one of these
        /// exactly, because Contains uses case-sensitive string equality. Each output file keeps
        /// this extension with "List" removed.
        /// </summary>
        string[] extensions = { ".GaussCEDDList", ".GaussCLDList", ".GaussEHDList", ".GaussSCDList", ".RndCEDDList", 
                                  ".RndCLDList",  ".RndEHDList",   ".RndSCDList",   ".SurfCEDDList", ".SurfCLDList", 
                                  ".SurfEHDList", ".SurfSCDList", ".SiftCEDDList", ".SiftCLDList", ".SiftEHDList", 
                                  ".SiftSCDList" };
        public Indexing()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only this button sets the codebook path, because the text box is read-only and the
        /// dialog filter shows only .cb files.
        /// </summary>
        private void buttonBrowse1_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                textPathCDBook.Text = openFileDialog1.FileName;
            }
        }

        /// <summary>
        /// Both folder buttons share folderBrowserDialog1, and each writes only to its own text
        /// box.
        /// </summary>
        private void buttonBrowse2_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                textPathDescs.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        private void buttonBrowse3_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                textPathVWs.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        /// <summary>
        /// Checks the codebook file, then the descriptor folder, then the output folder, and stops
        /// at the first failure with an error box before any control is disabled. Once the checks
        /// pass it starts the work and returns at once while the tasks run.
        /// </summary>
        private void buttonCalc_Click(object sender, EventArgs e)
        {
            string[] filePaths;
            string codebookPath, VWsPath;

            if (textPathCDBook.Text != "" && File.Exists(textPathCDBook.Text))
            {
                codebookPath = textPathCDBook.Text;
            }
            else
            {
                MessageBox.Show("The path is not valid!!", "Error!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (textPathDescs.Text != "" && Directory.Exists(textPathDescs.Text))
            {
                // Lists only the top level of the folder, not its subfolders. For example,
                // "img1.SurfSCDList" is kept, while "img1.surfscdlist" and "img1.jpg" are not.
                filePaths = Directory.GetFiles(textPathDescs.Text, "*.*")
                                     .Where(f => extensions.Contains(Path.GetExtension(f))).ToArray();

                // The bar has one step per file, so it reaches Maximum only when every image
                // succeeds.
                this.progressBar1.Maximum = filePaths.Length;

                if (filePaths.Length == 0)
                {
                    MessageBox.Show("No images found!!", "Error!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            else
            {
                MessageBox.Show("The path is not valid!!", "Error!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (textPathVWs.Text != "" && Directory.Exists(textPathVWs.Text))
            {
                VWsPath = textPathVWs.Text;
            }
            else
            {
                MessageBox.Show("The path is not valid!!", "Error!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // From here on, every exit must undo these changes: the invalid-codebook branch does
            // it directly, and the ContinueWhenAll callback does it after the tasks finish.
            this.Cursor = Cursors.WaitCursor;

            this.buttonBrowse1.Enabled = false;
            this.buttonBrowse2.Enabled = false;
            this.buttonBrowse3.Enabled = false;
            this.buttonCalc.Enabled = false;

            this.label4.Text = "0/0";
            this.label4.Visible = true;

            // The timing covers loading the codebook as well as all the tasks, up to the final
            // callback.
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            stopwatch.Start();

            //Load Codebook from .cb file
            FileStream fs = new FileStream(codebookPath, FileMode.Open);
            BinaryFormatter bf = new BinaryFormatter();
            // The binder lets only double[][], double[] and List<double[]> through, so a file that
            // names any other type throws SerializationException, which the catch below absorbs.
            bf.Binder = new DescriptorBinder();

            // A corrupt file, or one that holds another type, leaves the codebook null.
            double[][] codebook = null;
            try
            {
                codebook = bf.Deserialize(fs) as double[][];
            }
            catch (SerializationException)
            {
            }
            fs.Close();

            if (codebook == null)
            {
                MessageBox.Show("The codebook is not valid!!", "Error!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Cursor = Cursors.Arrow;
                this.label4.Visible = false;

                this.buttonBrowse1.Enabled = true;
                this.buttonBrowse2.Enabled = true;
                this.buttonBrowse3.Enabled = true;
                this.buttonCalc.Enabled = true;
                return;
            }

            // This array holds the progress continuations, not the work tasks. A continuation is
            // cancelled when its work task does not run to completion, and that is how the final
            // callback counts failures.
            Task[] tasks = new Task[filePaths.Length];

            int i = 0;
            foreach (string name in filePaths)
            {
                // Clone gives each task its own outer array, but the copy is shallow, so all tasks
                // share the row arrays. createVisualWord only reads them.
                tasks[i] = Task.Factory.StartNew(
                    () => createVisualWord(name, (double[][])codebook.Clone(), VWsPath), tokenSource.Token)
                    .ContinueWith((antecedent) =>
                    {
                        // This continuation runs on the UI synchronization context and fires only
                        // for tasks that ran to completion, so the progress count leaves out
                        // failed images. A failed image cancels it instead.
                        this.Invoke((MethodInvoker)(() =>
                        {
                            this.progressBar1.Value += 1;
                            this.label4.Text = this.progressBar1.Value + "/" + filePaths.Length;
                        }));
                    }, tokenSource.Token, TaskContinuationOptions.OnlyOnRanToCompletion,
                        TaskScheduler.FromCurrentSynchronizationContext());
                i++;
            }

            // Runs once after every task has finished, whether it succeeded or failed. It restores
            // the cursor, the buttons and the progress bar, shows the elapsed time and tells how
            // many images failed.
            Task.Factory.ContinueWhenAll(tasks, (antecedents) =>
            {
                this.Invoke((MethodInvoker)(() =>
                {
                    stopwatch.Stop();
                    this.time.Text = stopwatch.Elapsed.ToString();
                    this.time.Visible = true;
                    // For example, 2 bad files out of 10 give the message "2/10 images failed!!".
                    int failed = antecedents.Count(t => t.IsCanceled);
                    if (failed == 0)
                    {
                        MessageBox.Show("Done!", "Success!", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        MessageBox.Show(failed + "/" + antecedents.Length + " images failed!!", "Error!!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    this.Cursor = Cursors.Arrow;
                    // The bar is reset to 0 so that the next run counts from the start, since each
                    // completed image adds 1.
                    this.progressBar1.Value = 0;
                    this.label4.Visible = false;

                    this.textPathCDBook.Enabled = true;
                    this.textPathVWs.Enabled = true;

                    this.buttonBrowse1.Enabled = true;
                    this.buttonBrowse2.Enabled = true;
                    this.buttonBrowse3.Enabled = true;
                    this.buttonCalc.Enabled = true;
                }));
            }, tokenSource.Token);
        }

        /// <summary>
        /// Builds the histogram for one image: it deserializes the image's descriptor list, assigns
        /// each descriptor to the nearest codebook row, counts the assignments and writes the
        /// counts. Any exception here faults the task, and the caller then counts the image as
        /// failed.
        /// </summary>
        private void createVisualWord(string name, double[][] codebook, string VWsPath)
        {
            int words = codebook.Length;
            // Strips the directory and then the extension, so "C:\d\img1.SurfCEDDList" gives
            // "img1". Replace removes every occurrence, so if the extension text also appears
            // inside the name, it is removed there too.
            string fn = name.Replace(Path.GetDirectoryName(name) + Path.DirectorySeparatorChar, "");
            fn = fn.Replace(Path.GetExtension(name), "");

            FileStream fs = new FileStream(name, FileMode.Open);
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new DescriptorBinder();

            //Load descriptors from .List file
            List<double[]> descriptors;
            try
            {
                // A file that holds another allowed type, such as double[][], gives null here, and
                // reading Count below then throws. A disallowed type throws from the binder. In
                // both cases the stream is closed first.
                descriptors = bf.Deserialize(fs) as List<double[]>;
            }
            finally
            {
                fs.Close();
            }

            // With zero descriptors the loop is skipped and an all-zero histogram of codebook
            // length is written. With at least one descriptor and an empty codebook, codebook[0]
            // throws.
            int descsRows = descriptors.Count;

            //Initialize Frequencies Array (Visual Words)
            double[] VWs = new double[words];

            Array.Clear(VWs, 0, VWs.Length);

            //Find the minimum distance from each descriptor (SURF/SIFT) and each line of the codebook
            for (int i = 0; i < descsRows; i++)
            {
                //Distance from Code Book 1st line to each Line of Descriptors
                double minDist = EuclideanDistance(codebook[0], descriptors[i]);
                // The strict < below keeps the lowest index on ties: distances 2, 1, 1 give index
                // 1.
                int minIndex = 0;

                for (int j = 0; j < words; j++)
                {
                    double tempDist = EuclideanDistance(codebook[j], descriptors[i]);

                    if (tempDist < minDist)
                    {
                        minDist = tempDist;
                        minIndex = j;
                    }
                }
                //Calculate Frequencies (Visual Words)
                VWs[minIndex] += 1;
            }

            //Save frequencies in binary file, under the image's own kind: ".SurfCEDDList" gives ".SurfCEDD"
            fs = new FileStream(VWsPath + Path.DirectorySeparatorChar + fn + Path.GetExtension(name).Replace("List", ""), FileMode.Create);
            // Writing needs no binder. The file holds a single double[] of length words, and its
            // entries sum to the number of descriptors.
            bf = new BinaryFormatter();

            //Save Visual to .Ext file
            try
            {
                bf.Serialize(fs, VWs);
            }
            finally
            {
                fs.Close();
            }
        }
        /// <summary>
        /// Returns the square root of the summed squared differences: X = {0, 0} and Y = {3, 4}
        /// give sqrt(9 + 16) = 5. Arrays of different lengths throw ArgumentException, which faults
        /// that image's task when called from a worker.
        /// </summary>
        public double EuclideanDistance(double[] X, double[] Y)
        {
            int D = 0;
            double distance = 0;
            double sum = 0;

            if (!(X.GetUpperBound(0) == Y.GetUpperBound(0)))
            {
                throw new System.ArgumentException("the number of elements in X must match the number of elements in Y");
            }

            D = X.Length;
            for (int i = 0; i < D; i++)
            {
                sum += Math.Pow(Math.Abs(X[i] - Y[i]), 2.0);
            }

            distance = Math.Sqrt(sum);
            return distance;
        }

        /// <summary>
        /// Limits BinaryFormatter to the three array and list types this form reads. A type name
        /// that does not resolve, or that resolves to any other type, throws
        /// SerializationException, and no object of that type is created.
        /// </summary>
        private sealed class DescriptorBinder : SerializationBinder
        {
            static readonly Type[] allowedTypes = { typeof(double[][]), typeof(double[]), typeof(List<double[]>) };

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !allowedTypes.Contains(type))
                {
                    throw new SerializationException("Unexpected type in data file: " + typeName);
                }
                return type;
            }
        }
    }
}
