/*
 * Drives the photo-assignment form end to end and calls its private helpers by reflection,
 * checking labels, dialog captions, the written report and the photos stored in the alumnos table.
 * Tests run one at a time because they share that table and Application.OpenForms. Each test gets
 * a fresh temporary folder and a dialog-closing timer from the constructor, and Dispose removes
 * both. A typical test seeds keys with ResetStudents, writes files with SaveImage, then calls
 * OpenForm, ChooseFolder and RunProcess in that order. Field and Call find private members by
 * name, so renaming them in the form breaks these tests at run time, not at compile time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AsignaFotosAlumnos.Tests
{
    /// <summary>
    /// Drives the form as a user does, against the escolar_pruebas database of the MariaDB that
    /// .ci/run starts. Modal dialogs are answered by a timer that records their captions.
    /// </summary>
    public class FormAsignaFotosAlumnosTests : IDisposable
    {
        /// <summary>
        /// The config file is opened through the form's assembly location rather than the test
        /// host's, and only Database is replaced, so server and credentials come from the
        /// application's own settings.
        /// </summary>
        private static readonly string TestConnectionString = new MySqlConnectionStringBuilder(
            ConfigurationManager.OpenExeConfiguration(typeof(FormAsignaFotosAlumnos).Assembly.Location)
                .ConnectionStrings.ConnectionStrings["escolar"].ConnectionString) { Database = "escolar_pruebas" }.ConnectionString;

        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own folder and never sees
        /// another test's files or reports.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "fotos_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captions of the dialogs the timer answered, in order; tests compare this list directly
        /// or after Skip(1).
        /// </summary>
        private readonly List<string> _dialogs = new List<string>();
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread only while messages are pumped, inside a
        /// modal dialog's loop or in Pump, which lets it answer dialogs that would otherwise block
        /// the test.
        /// </summary>
        private readonly System.Windows.Forms.Timer _dialogCloser = new System.Windows.Forms.Timer();
        private FormAsignaFotosAlumnos _form;

        public FormAsignaFotosAlumnosTests()
        {
            // Created before any test writes into it; Dispose deletes it recursively.
            Directory.CreateDirectory(_folder);
            _dialogCloser.Interval = 50;
            _dialogCloser.Tick += delegate
            {
                // Setting DialogResult closes the dialog and changes Application.OpenForms, so the
                // loop walks a copy to avoid modifying the live collection while enumerating it.
                foreach (Form dialog in new ArrayList(Application.OpenForms))
                {
                    if (dialog != _form && dialog.Visible)
                    {
                        _dialogs.Add(dialog.Text);
                        // Yes answers the confirmation so the run goes ahead; any other dialog
                        // gets OK. Setting DialogResult on a modal form ends its ShowDialog.
                        dialog.DialogResult = dialog.Text == "Confirmar proceso" ? DialogResult.Yes : DialogResult.OK;
                    }
                }
            };
            // Started before the form exists, so a dialog shown while the form loads, such as the
            // startup error, is answered too.
            _dialogCloser.Start();
        }

        public void Dispose()
        {
            _dialogCloser.Dispose();
            if (_form != null)
            {
                _form.Dispose();
            }

            // Recursive, so the images and any report file left by the run go with the folder.
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void Load_ShowsDistinctKeysAndEnablesFolderChoice()
        {
            // 1234 is seeded twice, and the expected count of 2 shows repeated keys are counted
            // once.
            ResetStudents(1234, 1234, 555);
            OpenForm(TestConnectionString);

            Assert.Equal("Datos de validacion listos: 2", Field<Label>("labelClavesCargadas").Text);
            Assert.Equal("Listo para iniciar.", Field<Label>("labelEstadoProceso").Text);
            Assert.True(Field<Button>("buttonSeleccionarCarpeta").Enabled);
            Assert.False(Field<Button>("buttonIniciarProceso").Enabled);
        }

        [Fact]
        public void Load_WithoutDatabase_ShowsErrorAndKeepsButtonsDisabled()
        {
            // Only the port changes, so the connection fails and loading takes its error path.
            OpenForm(new MySqlConnectionStringBuilder(TestConnectionString) { Port = 1 }.ConnectionString);

            Assert.Equal(new[] { "Error de inicio" }, _dialogs);
            Assert.Equal("No fue posible cargar los datos de validacion.", Field<Label>("labelEstadoProceso").Text);
            Assert.False(Field<Button>("buttonSeleccionarCarpeta").Enabled);
            Assert.False(Field<Button>("buttonIniciarProceso").Enabled);
        }

        [Fact]
        public void SeleccionarCarpeta_FillsFolderAndEnablesStart_ThenRejectsFolderWithoutValidImages()
        {
            ResetStudents(1234);
            // The only file has a name that is not digits, so starting must find no usable image
            // and write no .txt report.
            File.WriteAllText(Path.Combine(_folder, "abc.jpg"), "x");
            OpenForm(TestConnectionString);

            ChooseFolder();
            Assert.Equal(_folder, Field<TextBox>("textBoxCarpeta").Text);
            // EndsWith lets whatever prefix the form puts on a message pass; Items[1] is the
            // second message in the list.
            Assert.EndsWith("Carpeta seleccionada: " + _folder, (string)Field<ListBox>("listBoxMensajes").Items[1]);
            Assert.True(Field<Button>("buttonIniciarProceso").Enabled);

            Field<Button>("buttonIniciarProceso").PerformClick();
            Assert.Equal("Sin imagenes validas", _dialogs.Last());
            Assert.Empty(Directory.GetFiles(_folder, "*.txt"));
        }

        [Fact]
        public void Iniciar_StoresFittedJpegOfEachExistingKey()
        {
            ResetStudents(1234, 1234567);
            // Leading zeros still map to key 1234, and PNG is accepted alongside JPEG.
            SaveImage("0001234.png", 300, 200);
            SaveImage("1234567.jpg", 1200, 1600);
            OpenForm(TestConnectionString);

            ChooseFolder();
            string[] report = RunProcess();

            Assert.Equal(new[] { "Confirmar proceso", "Proceso terminado" }, _dialogs.Skip(1));
            Assert.Equal("2 de 2", Field<Label>("labelAvance").Text);
            Assert.Equal("Actualizadas: 2 | Incidencias: 0", Field<Label>("labelResumen").Text);
            Assert.Contains("Sin incidencias.", report);
            using (Bitmap foto = StoredPhoto(1234))
            {
                // 300x200 is fitted to 480x320 and centered, leaving white bands above and below.
                Assert.Equal(ImageFormat.Jpeg.Guid, foto.RawFormat.Guid);
                // Fitting 300x200 to width 480 scales by 1.6 to 480x320, centered in height 640
                // with (640 - 320) / 2 = 160, so the image covers rows 160 to 479.
                Assert.Equal(new Size(480, 640), foto.Size);
                // Row 150 lies in the top band, row 170 in the navy image, row 490 in the bottom
                // band.
                Assert.True(foto.GetPixel(240, 150).GetBrightness() > 0.95f);
                Assert.True(foto.GetPixel(240, 170).GetBrightness() < 0.5f);
                Assert.True(foto.GetPixel(240, 490).GetBrightness() > 0.95f);
            }

            using (Bitmap foto = StoredPhoto(1234567))
            {
                // 1200x1600 has the same 3:4 shape as 480x640, so it scales by 0.4 and fills the
                // frame.
                Assert.Equal(new Size(480, 640), foto.Size);
            }
        }

        [Fact]
        public void Iniciar_ReportsPreScanIssuesAndSuggestionsForMissingKeys()
        {
            // 1234568.jpg has no row; 1234569 differs in the last digit and 123456 by one dropped
            // digit, so both are near keys, reported padded to seven digits.
            ResetStudents(1234567, 1234569, 123456);
            SaveImage("1234567.jpg", 100, 100);
            SaveImage("1234568.jpg", 100, 100);
            SaveImage("abc.jpg", 100, 100);
            OpenForm(TestConnectionString);

            ChooseFolder();
            string[] report = RunProcess();

            // The two incidents are abc.jpg and 1234568.jpg; only 1234567 is stored.
            Assert.Equal("Actualizadas: 1 | Incidencias: 2", Field<Label>("labelResumen").Text);
            // Single also checks that exactly one report file was written.
            Assert.Equal("Reporte: " + Directory.GetFiles(_folder, "Reporte_ActualizacionFotos_*.txt").Single(), Field<Label>("labelRutaReporte").Text);
            Assert.Contains("Incidencias: 2", report);
            Assert.Equal("NOMBRE_NO_VALIDO", FailureOf(report, "abc.jpg"));
            Assert.Equal("CLAVE_NO_EXISTE_EN_BD", FailureOf(report, "1234568.jpg"));
            // 1234567 is one edit away too, but this run has just given it a photo.
            Assert.Contains("Sugerencias: 1234569, 0123456", report);
        }

        [Fact]
        public void Iniciar_ReportsUnreadableImageAndUpdateThatMatchesNoRow()
        {
            ResetStudents(555, 777);
            File.WriteAllText(Path.Combine(_folder, "555.jpg"), "no es una imagen");
            SaveImage("777.jpg", 100, 100);
            OpenForm(TestConnectionString);
            // 777 is deleted after the form has loaded its keys, so the form still accepts 777.jpg
            // but its UPDATE matches no row, which is the ERROR_AL_GUARDAR case.
            ResetStudents(555);

            ChooseFolder();
            string[] report = RunProcess();

            Assert.Equal("Actualizadas: 0 | Incidencias: 2", Field<Label>("labelResumen").Text);
            Assert.Equal("IMAGEN_INVALIDA", FailureOf(report, "555.jpg"));
            Assert.Equal("ERROR_AL_GUARDAR", FailureOf(report, "777.jpg"));
            // A NULL foto makes ExecuteScalar return DBNull, which the as cast turns into null.
            Assert.Null(StoredPhoto(555));
        }

        [Theory]
        [InlineData("", false, 0)]
        [InlineData("12345678", false, 0)]
        [InlineData("12a4", false, 0)]
        [InlineData("0000000", false, 0)]
        [InlineData("0001234", true, 1234)]
        public void TryParseKey_AcceptsOneToSevenDigitsAboveZero(string keyText, bool expected, int expectedKey)
        {
            // Invoke writes the out values back into this array: slot 1 gets the key and slot 2 a
            // text that is empty exactly when parsing succeeds. The rows cover empty input, eight
            // digits, a letter, zero and a zero-padded key.
            object[] arguments = { keyText, 0, null };
            bool parsed = (bool)typeof(FormAsignaFotosAlumnos).GetMethod("TryParseKey", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, arguments);

            Assert.Equal(expected, parsed);
            Assert.Equal(expectedKey, (int)arguments[1]);
            Assert.Equal(expected, string.IsNullOrEmpty((string)arguments[2]));
        }

        [Fact]
        public void BuildProcessRequest_SkipsOtherExtensionsRejectsRepeatedKeysAndSortsByName()
        {
            // .PNG and .gif count as images while .txt and .doc are skipped; 0123 and 123 share
            // key 123, so both are rejected as duplicates.
            foreach (string name in new[] { "3.PNG", "20.jpg", "0123.jpg", "123.gif", "notas.txt", "9.doc" })
            {
                File.WriteAllText(Path.Combine(_folder, name), "x");
            }

            // The form is built but not shown, so BuildProcessRequest runs without the load step.
            _form = new FormAsignaFotosAlumnos(TestConnectionString);
            object request = Call("BuildProcessRequest", _folder);

            // Names sort as text, so "20.jpg" comes before "3.PNG".
            Assert.Equal(new[] { "20.jpg", "3.PNG" }, Items(request, "Items").Select(item => Property(item, "FileName")));
            Assert.Equal(new[] { "0123.jpg", "123.gif" }, Items(request, "PreScanIssues").Select(issue => Property(issue, "FileName")));
            Assert.All(Items(request, "PreScanIssues"), issue => Assert.Equal("CLAVE_DUPLICADA_EN_CARPETA", Property(issue, "FailureType")));
        }

        [Fact]
        public void FindCandidateSuggestions_RanksNearLastDigitAndReplacementFirstAndSkipsUpdatedKeys()
        {
            ResetStudents(234, 124, 1274, 12354, 12345, 1235, 1230, 9999);
            OpenForm(TestConnectionString);

            // At most five keys come back; once 1230 counts as updated, 0000124 moves into fifth
            // place, while 0000234 and 0009999 stay out in both calls.
            Assert.Equal(new[] { "0001230", "0001235", "0012345", "0001274", "0012354" },
                (List<string>)Call("FindCandidateSuggestions", "1234", new HashSet<int>()));
            Assert.Equal(new[] { "0001235", "0012345", "0001274", "0012354", "0000124" },
                (List<string>)Call("FindCandidateSuggestions", "1234", new HashSet<int> { 1230 }));
        }

        [Fact]
        public void SaveJpegWithSizeLimit_LowersQualityUntilTheLimitAndStopsAtTheMinimum()
        {
            // A fixed seed gives the same noise each run, and noise compresses poorly, so the
            // quality level changes the JPEG size noticeably.
            Random random = new Random(7);
            using (Bitmap noise = new Bitmap(480, 640))
            {
                for (int x = 0; x < noise.Width; x++)
                {
                    for (int y = 0; y < noise.Height; y++)
                    {
                        noise.SetPixel(x, y, Color.FromArgb(random.Next(256), random.Next(256), random.Next(256)));
                    }
                }

                MethodInfo save = typeof(FormAsignaFotosAlumnos).GetMethod("SaveJpegWithSizeLimit", BindingFlags.NonPublic | BindingFlags.Static);
                // Argument order is image, size limit in KB, starting quality, minimum quality; a
                // 100000 KB limit is never hit, so this is the size at quality 90.
                int atStart = ((byte[])save.Invoke(null, new object[] { noise, 100000L, 90L, 70L })).Length;
                // A zero limit can never be met, so quality falls to 70 and stops there.
                int atMinimum = ((byte[])save.Invoke(null, new object[] { noise, 0L, 90L, 70L })).Length;
                // Just above the minimum size: for 150000 bytes, 150000 / 1024 + 1 = 147 KB, or
                // 150528 bytes.
                long limitKb = atMinimum / 1024 + 1;
                // Ensures the limit actually forces quality below the start.
                Assert.True(limitKb * 1024 < atStart);

                byte[] limited = (byte[])save.Invoke(null, new object[] { noise, limitKb, 90L, 70L });
                Assert.InRange(limited.Length, atMinimum, limitKb * 1024);
            }
        }

        private void OpenForm(string connectionString)
        {
            _form = new FormAsignaFotosAlumnos(connectionString);
            _form.Show();
            // The status label leaves its loading text once loading has either finished or failed.
            Pump(() => Field<Label>("labelEstadoProceso").Text != "Cargando datos para validar las fotos...");
        }

        private void ChooseFolder()
        {
            // SelectedPath is set before the click so the form takes this folder.
            Field<FolderBrowserDialog>("folderBrowserDialogFotos").SelectedPath = _folder;
            Field<Button>("buttonSeleccionarCarpeta").PerformClick();
        }

        private string[] RunProcess()
        {
            Field<Button>("buttonIniciarProceso").PerformClick();
            // Waiting for the last dialog's caption means the run and the report are complete.
            Pump(() => _dialogs.Contains("Proceso terminado"));
            return File.ReadAllLines(Field<Label>("labelRutaReporte").Text.Substring("Reporte: ".Length));
        }

        private static void Pump(Func<bool> done)
        {
            // A 60-second ceiling makes a stuck form fail the test instead of hanging it.
            DateTime limit = DateTime.Now.AddSeconds(60);
            while (!done())
            {
                Assert.True(DateTime.Now < limit, "The form did not finish in time.");
                // DoEvents lets the timer and the form's pending messages run on this thread.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private T Field<T>(string name)
        {
            return (T)typeof(FormAsignaFotosAlumnos).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_form);
        }

        private object Call(string name, params object[] arguments)
        {
            return typeof(FormAsignaFotosAlumnos).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_form, arguments);
        }

        private static IEnumerable<object> Items(object owner, string name)
        {
            // The property is read as a non-generic IEnumerable, so items whose type is private to
            // the form can still be handled as objects.
            return ((IEnumerable)owner.GetType().GetProperty(name).GetValue(owner)).Cast<object>();
        }

        private static string Property(object owner, string name)
        {
            return (string)owner.GetType().GetProperty(name).GetValue(owner);
        }

        private static string FailureOf(string[] report, string fileName)
        {
            int index = Array.IndexOf(report, "Archivo: " + fileName);
            Assert.True(index >= 0, fileName + " is not in the report.");
            // The first "Tipo de fallo" line at or after the file's "Archivo" line belongs to that
            // file's entry.
            return report.Skip(index).First(line => line.StartsWith("Tipo de fallo: ")).Substring("Tipo de fallo: ".Length);
        }

        private void SaveImage(string name, int width, int height)
        {
            using (Bitmap image = new Bitmap(width, height))
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.Navy);
                // The extension picks the format; the navy fill supplies the dark pixels the
                // brightness checks look for.
                image.Save(Path.Combine(_folder, name), name.EndsWith(".png") ? ImageFormat.Png : ImageFormat.Jpeg);
            }
        }

        private static void ResetStudents(params int[] keys)
        {
            using (MySqlConnection connection = new MySqlConnection(TestConnectionString))
            {
                connection.Open();
                new MySqlCommand("DELETE FROM alumnos", connection).ExecuteNonQuery();
                foreach (int key in keys)
                {
                    MySqlCommand insert = new MySqlCommand("INSERT INTO alumnos (clave_unica) VALUES (@clave_unica)", connection);
                    insert.Parameters.AddWithValue("@clave_unica", key);
                    insert.ExecuteNonQuery();
                }
            }
        }

        private static Bitmap StoredPhoto(int key)
        {
            using (MySqlConnection connection = new MySqlConnection(TestConnectionString))
            {
                connection.Open();
                // LIMIT 1 keeps the query to one row even if a key was seeded more than once.
                MySqlCommand select = new MySqlCommand("SELECT foto FROM alumnos WHERE clave_unica = @clave_unica LIMIT 1", connection);
                select.Parameters.AddWithValue("@clave_unica", key);
                byte[] foto = select.ExecuteScalar() as byte[];
                return foto == null ? null : new Bitmap(new MemoryStream(foto));
            }
        }
    }
}
