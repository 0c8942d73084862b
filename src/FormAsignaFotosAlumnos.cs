/*
 * Loads the numeric keys from one database query on a background worker, then writes images from a
 * folder to the database rows with matching keys. A pre-scan on the UI thread takes each supported
 * image whose name is a 1–7 digit number and rejects bad names and keys shared by several files. A
 * second worker checks each remaining key against the loaded dictionary, resizes the image to a
 * 480×640 JPEG within a size budget and saves it through a table adapter. Keys not found get
 * near-miss suggestions from the loaded catalog. Progress returns through ReportProgress, and all
 * issues go into a text report in the same folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace AsignaFotosAlumnos
{
    public class FormAsignaFotosAlumnos : Form
    {
        /// <summary>
        /// Output frame for every stored photo: images are scaled to fit inside 480×640 pixels and
        /// centred, with white filling the rest (see CalculateDestinationRectangle).
        /// </summary>
        private const int TargetWidth = 480;
        private const int TargetHeight = 640;
        /// <summary>
        /// Size budget for each JPEG in kilobytes (150 × 1024 = 153600 bytes). Encoding starts at
        /// quality 90 and drops by 5 down to 70, and a photo still over budget at 70 is stored
        /// anyway.
        /// </summary>
        private const long MaxImageKb = 150;
        private const long StartJpegQuality = 90L;
        private const long MinJpegQuality = 70L;
        /// <summary>
        /// Upper bound on how many near-miss database keys are listed for a file whose key is not
        /// found.
        /// </summary>
        private const int MaxSuggestions = 5;
        /// <summary>
        /// Copied into each table adapter's connection before its query runs, on both worker
        /// threads.
        /// </summary>
        private readonly string _connectionString;
        /// <summary>
        /// Set only after the load worker succeeds. The start handler refuses to run while it is
        /// false, so the two key collections below are always filled before the processing worker
        /// reads them.
        /// </summary>
        private bool _keysLoaded;
        private System.Windows.Forms.Label labelTitulo;
        private System.Windows.Forms.Label labelInstrucciones;
        private System.Windows.Forms.GroupBox groupBoxCarpeta;
        private System.Windows.Forms.Button buttonSeleccionarCarpeta;
        private System.Windows.Forms.TextBox textBoxCarpeta;
        private System.Windows.Forms.Button buttonIniciarProceso;
        private System.Windows.Forms.ProgressBar progressBarActividad;
        private System.Windows.Forms.Label labelEstadoProceso;
        private System.Windows.Forms.Label labelClavesCargadas;
        private System.Windows.Forms.Label labelAvanceTitulo;
        private System.Windows.Forms.Label labelAvance;
        private System.Windows.Forms.Label labelResumen;
        private System.Windows.Forms.Label labelRutaReporte;
        private System.Windows.Forms.GroupBox groupBoxMensajes;
        private System.Windows.Forms.ListBox listBoxMensajes;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialogFotos;
        private System.ComponentModel.BackgroundWorker backgroundWorkerCargaInicial;
        private System.ComponentModel.BackgroundWorker backgroundWorkerProceso;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Lookup of database keys by number for the exact-match check. It is replaced wholesale
        /// when loading finishes and only read afterwards, including from the processing worker's
        /// thread.
        /// </summary>
        private Dictionary<int, DbKeyInfo> _dbKeysByNumeric = new Dictionary<int, DbKeyInfo>();
        /// <summary>
        /// Holds the same keys as the dictionary, one entry per distinct number, in query order. It
        /// is scanned linearly to build suggestions.
        /// </summary>
        private List<DbKeyInfo> _dbKeyCatalog = new List<DbKeyInfo>();
        /// <summary>
        /// Empty until a folder is chosen; while it is empty, UpdateUiState keeps the start button
        /// disabled.
        /// </summary>
        private string _selectedFolder = string.Empty;

        /// <summary>
        /// The connection string is only stored here. Each worker creates its own adapter later and
        /// overwrites that adapter's connection string with this one.
        /// </summary>
        public FormAsignaFotosAlumnos(string connectionString)
        {
            this.InitializeComponent();
            _connectionString = connectionString;
        }

        private void FormAsignaFotosAlumnos_Load(object sender, EventArgs e)
        {
            // Buttons start disabled and the marquee bar runs. Only a successful key load
            // re-enables them, so a failed load leaves processing unavailable.
            UpdateUiState(false);
            ShowBusyState(true, "Cargando datos para validar las fotos...");
            labelRutaReporte.Text = "Reporte: pendiente";
            labelClavesCargadas.Text = "Datos de validacion: cargando...";
            labelAvance.Text = "0 de 0";
            labelResumen.Text = "Actualizadas: 0 | Incidencias: 0";
        }

        private void FormAsignaFotosAlumnos_Shown(object sender, EventArgs e)
        {
            // Loading starts on Shown rather than Load, so the window is already visible while the
            // query runs. IsBusy guards against a second RunWorkerAsync, which would throw.
            if (!backgroundWorkerCargaInicial.IsBusy)
            {
                backgroundWorkerCargaInicial.RunWorkerAsync();
            }
        }

        private void buttonSeleccionarCarpeta_Click(object sender, EventArgs e)
        {
            folderBrowserDialogFotos.Description = "Selecciona la carpeta que contiene las imagenes de alumnos.";
            folderBrowserDialogFotos.ShowNewFolderButton = false;

            // Only an OK result changes the folder. Passing the load flag means that picking a
            // folder while keys are still loading does not unlock the buttons.
            if (folderBrowserDialogFotos.ShowDialog(this) == DialogResult.OK)
            {
                _selectedFolder = folderBrowserDialogFotos.SelectedPath;
                textBoxCarpeta.Text = _selectedFolder;
                AgregaMensaje("Carpeta seleccionada: " + _selectedFolder);
                UpdateUiState(_keysLoaded);
            }
        }

        private void buttonIniciarProceso_Click(object sender, EventArgs e)
        {
            // Checks run in order: keys loaded, folder still present on disk, then the pre-scan. A
            // null request means BuildProcessRequest has already shown its own error.
            if (!_keysLoaded)
            {
                MessageBox.Show(this,
                    "Todavia no terminan de cargarse los datos necesarios para validar las fotos.",
                    "Carga en proceso",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                return;
            }

            if (string.IsNullOrEmpty(_selectedFolder) || !Directory.Exists(_selectedFolder))
            {
                MessageBox.Show(this, "Selecciona una carpeta valida antes de iniciar.",
                    "Carpeta requerida",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                return;
            }

            ProcessStartRequest request = BuildProcessRequest(_selectedFolder);
            if (request == null)
            {
                return;
            }

            // When no file survives the pre-scan, nothing runs and no report is written, even if
            // the pre-scan found invalid names or duplicates.
            if (request.Items.Count == 0)
            {
                MessageBox.Show(this,
                    "No hay imagenes validas para procesar en la carpeta seleccionada.",
                    "Sin imagenes validas",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation);
                return;
            }

            string confirmacion = string.Format(
                "Se intentaran actualizar {0} fotos de la carpeta seleccionada.{1}{1}" +
                "Las fotos que no tengan archivo en la carpeta permaneceran sin cambios en la base de datos.{1}{1}" +
                "Deseas continuar?", request.Items.Count, Environment.NewLine);

            if (MessageBox.Show(this, confirmacion, "Confirmar proceso", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
            {
                return;
            }

            // From here the UI stays locked until the processing worker's completion handler
            // re-enables it. The summary starts at the pre-scan issue count because those issues
            // carry into the worker's totals.
            listBoxMensajes.Items.Clear();
            labelRutaReporte.Text = "Reporte: generando al finalizar...";
            labelAvance.Text = "0 de " + request.Items.Count;
            labelResumen.Text = "Actualizadas: 0 | Incidencias: " + request.PreScanIssues.Count;
            AgregaMensaje("Inicio de proceso con " + request.Items.Count + " imagenes validas.");
            ShowBusyState(true, "Actualizando fotografias en la base de datos...");
            UpdateUiState(false);
            // Besides this request, the worker reads only the loaded key collections and the
            // connection string.
            backgroundWorkerProceso.RunWorkerAsync(request);
        }

        /// <summary>
        /// Runs on the UI thread and reads only the directory listing, not file contents. Files
        /// with other extensions are skipped without an issue, and names that fail TryParseKey
        /// become NOMBRE_NO_VALIDO issues. A key shared by two or more files makes every file
        /// involved a CLAVE_DUPLICADA_EN_CARPETA issue. The survivors are sorted by file name,
        /// ignoring case, which fixes the processing order.
        /// </summary>
        private ProcessStartRequest BuildProcessRequest(string folderPath)
        {
            string[] files;

            try
            {
                // Lists top-level files only; subfolders are not searched.
                files = Directory.GetFiles(folderPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this,
                    "No fue posible leer la carpeta seleccionada." + Environment.NewLine + ex.Message,
                    "Error al leer carpeta",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return null;
            }

            List<ProcessFileItem> candidateItems = new List<ProcessFileItem>();
            List<ProcessIssue> preScanIssues = new List<ProcessIssue>();
            Dictionary<int, List<ProcessFileItem>> byNumericKey = new Dictionary<int, List<ProcessFileItem>>();

            foreach (string filePath in files)
            {
                string extension = Path.GetExtension(filePath);
                if (!IsSupportedImageExtension(extension))
                {
                    continue;
                }

                string fileName = Path.GetFileName(filePath);
                // The key is the name without extension, trimmed of surrounding white space: "
                // 00123 .jpg" gives "00123", which parses to 123.
                string keyText = Path.GetFileNameWithoutExtension(filePath).Trim();

                int numericKey;
                string validationMessage;
                if (!TryParseKey(keyText, out numericKey, out validationMessage))
                {
                    preScanIssues.Add(new ProcessIssue(fileName, keyText, string.Empty, "NOMBRE_NO_VALIDO", validationMessage));
                    continue;
                }

                // The padded and unpadded text forms are computed once here, for display and for
                // suggestion matching.
                ProcessFileItem item = new ProcessFileItem(filePath, fileName, numericKey, ToNormalizedKey(numericKey), ToSignificantKey(numericKey));
                candidateItems.Add(item);

                // Grouping by number rather than by text makes names such as 0123.jpg and 123.png
                // collide, since both parse to 123.
                if (!byNumericKey.ContainsKey(numericKey))
                {
                    byNumericKey[numericKey] = new List<ProcessFileItem>();
                }

                byNumericKey[numericKey].Add(item);
            }

            List<ProcessFileItem> validItems = new List<ProcessFileItem>();
            foreach (KeyValuePair<int, List<ProcessFileItem>> pair in byNumericKey)
            {
                // A key is accepted only if exactly one file carries it. Otherwise every file with
                // that key is reported and none of them is processed.
                if (pair.Value.Count == 1)
                {
                    validItems.Add(pair.Value[0]);
                    continue;
                }

                // Duplicate issues come after all name issues, one group per key, each group
                // ordered by file name.
                foreach (ProcessFileItem duplicate in pair.Value.OrderBy(i => i.FileName))
                {
                    preScanIssues.Add(new ProcessIssue(
                        duplicate.FileName,
                        duplicate.RawKeyText,
                        duplicate.NormalizedKey,
                        "CLAVE_DUPLICADA_EN_CARPETA",
                        "Hay mas de un archivo con la misma clave en la carpeta. Ninguno se actualizo para evitar ambiguedad."));
                }
            }

            // Dictionary enumeration order is not defined, so this sort gives a fixed file-name
            // order for progress messages and the report.
            validItems.Sort(delegate(ProcessFileItem left, ProcessFileItem right)
            {
                return StringComparer.OrdinalIgnoreCase.Compare(left.FileName, right.FileName);
            });

            return new ProcessStartRequest(folderPath, validItems, preScanIssues);
        }

        /// <summary>
        /// A case-insensitive list of allowed extensions; an empty or missing extension is
        /// rejected.
        /// </summary>
        private static bool IsSupportedImageExtension(string extension)
        {
            if (string.IsNullOrEmpty(extension))
            {
                return false;
            }

            string normalized = extension.ToLowerInvariant();
            return normalized == ".jpg"
                || normalized == ".jpeg"
                || normalized == ".png"
                || normalized == ".bmp"
                || normalized == ".gif"
                || normalized == ".tif"
                || normalized == ".tiff";
        }

        /// <summary>
        /// Accepts 1 to 7 characters, all digits, that parse to a positive int. "0042" gives 42;
        /// "0000000" fails the positive check; "12345678" fails on length; "12a" fails the digit
        /// check. Seven digits reach at most 9999999, so parsing cannot overflow; int.TryParse
        /// stays as the final check because char.IsDigit also accepts non-ASCII decimal digits.
        /// </summary>
        private static bool TryParseKey(string keyText, out int numericKey, out string validationMessage)
        {
            numericKey = 0;
            validationMessage = string.Empty;

            if (string.IsNullOrEmpty(keyText))
            {
                validationMessage = "El nombre del archivo no contiene una clave.";
                return false;
            }

            if (keyText.Length > 7)
            {
                validationMessage = "La clave del archivo excede 7 digitos.";
                return false;
            }

            for (int i = 0; i < keyText.Length; i++)
            {
                if (!char.IsDigit(keyText[i]))
                {
                    validationMessage = "El nombre del archivo debe ser numerico y de hasta 7 digitos.";
                    return false;
                }
            }

            if (!int.TryParse(keyText, out numericKey) || numericKey <= 0)
            {
                validationMessage = "La clave numerica del archivo no es valida.";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs on a worker thread, touches no controls and hands its data back through e.Result.
        /// BackgroundWorker captures any exception, including a clave_unica value that
        /// Convert.ToInt32 cannot convert, and passes it to the completed handler as e.Error.
        /// </summary>
        private void backgroundWorkerCargaInicial_DoWork(object sender, DoWorkEventArgs e)
        {
            AsignaFotosAlumnos.escolarDataSetTableAdapters.TodasLasClavesDeAlumnosTableAdapter adapter =
                new AsignaFotosAlumnos.escolarDataSetTableAdapters.TodasLasClavesDeAlumnosTableAdapter();
            adapter.Connection.ConnectionString = _connectionString;

            DataTable table = adapter.GetData();
            Dictionary<int, DbKeyInfo> byNumeric = new Dictionary<int, DbKeyInfo>();
            List<DbKeyInfo> catalog = new List<DbKeyInfo>();

            foreach (DataRow row in table.Rows)
            {
                int numericKey = Convert.ToInt32(row["clave_unica"]);
                // A number repeated in the query is kept once, the first occurrence winning, so
                // the dictionary and the catalog hold the same keys.
                if (byNumeric.ContainsKey(numericKey))
                {
                    continue;
                }

                DbKeyInfo dbKey = new DbKeyInfo(numericKey, ToNormalizedKey(numericKey), ToSignificantKey(numericKey));
                byNumeric.Add(numericKey, dbKey);
                catalog.Add(dbKey);
            }

            e.Result = new LoadResult(byNumeric, catalog);
        }

        /// <summary>
        /// Runs on the UI thread. On error the flag stays false and the buttons stay disabled from
        /// the Load handler, so processing cannot start.
        /// </summary>
        private void backgroundWorkerCargaInicial_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                ShowBusyState(false, "No fue posible cargar los datos de validacion.");
                MessageBox.Show(this,
                    "Ocurrio un error al cargar los datos necesarios para validar las fotos." + Environment.NewLine + e.Error.Message,
                    "Error de inicio",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                AgregaMensaje("Error al cargar datos de validacion: " + e.Error.Message);
                return;
            }

            LoadResult result = (LoadResult)e.Result;
            // The collections are swapped in before _keysLoaded is set, so the start handler never
            // sees the flag without the data.
            _dbKeysByNumeric = result.ByNumeric;
            _dbKeyCatalog = result.Catalog;
            _keysLoaded = true;
            ShowBusyState(false, "Listo para iniciar.");
            UpdateUiState(true);
            labelClavesCargadas.Text = "Datos de validacion listos: " + _dbKeyCatalog.Count;
            AgregaMensaje("Se cargaron los datos necesarios para validar las fotos.");
        }

        /// <summary>
        /// Runs on a worker thread. Each item ends in exactly one outcome, an update or one issue,
        /// and each outcome sends one progress report with a snapshot of the counters. Only
        /// exceptions inside the per-item try are absorbed. A failure creating the adapter or
        /// writing the report ends the worker with e.Error.
        /// </summary>
        private void backgroundWorkerProceso_DoWork(object sender, DoWorkEventArgs e)
        {
            ProcessStartRequest request = (ProcessStartRequest)e.Argument;
            // Keys saved earlier in this run. FindCandidateSuggestions skips them, so a key that
            // just received its own photo is not offered as a suggestion for a later file.
            HashSet<int> updatedKeys = new HashSet<int>();
            List<ProcessIssue> allIssues = new List<ProcessIssue>(request.PreScanIssues);
            int updatedCount = 0;
            // The count starts from the pre-scan issues so the on-screen total matches the report.
            int issueCount = request.PreScanIssues.Count;

            AsignaFotosAlumnos.escolarDataSetTableAdapters.FotoAlumnoTableAdapter adapter =
                new AsignaFotosAlumnos.escolarDataSetTableAdapters.FotoAlumnoTableAdapter();
            adapter.Connection.ConnectionString = _connectionString;

            for (int i = 0; i < request.Items.Count; i++)
            {
                ProcessFileItem item = request.Items[i];

                // Exact match on the number, so a file named 0042 matches a database key of 42.
                if (!_dbKeysByNumeric.ContainsKey(item.NumericKey))
                {
                    List<string> suggestions = FindCandidateSuggestions(item.SignificantKey, updatedKeys);

                    // Both branches record the same issue type; only the detail text shows whether
                    // suggestions were found.
                    string failureDetail = suggestions.Count > 0
                        ? "No se encontro coincidencia valida en la base de datos."
                        : "No se encontro coincidencia valida en la base de datos y tampoco se hallaron sugerencias realistas.";

                    allIssues.Add(new ProcessIssue(item.FileName, item.RawKeyText, item.NormalizedKey, "CLAVE_NO_EXISTE_EN_BD", failureDetail, suggestions));
                    issueCount++;
                    backgroundWorkerProceso.ReportProgress(0, new ProgressUpdate(i + 1, request.Items.Count, updatedCount, issueCount, "No existe la clave en BD: " + item.NormalizedKey));
                    continue;
                }

                // Only a positive result from the adapter call counts as an update. Zero is
                // recorded as ERROR_AL_GUARDAR and the key is not added to updatedKeys.
                try
                {
                    byte[] resizedJpeg = ConvertImageToJpegBytes(item.FilePath, TargetWidth, TargetHeight, MaxImageKb, StartJpegQuality, MinJpegQuality);
                    int affected = adapter.ActualizoFoto(resizedJpeg, item.NumericKey);

                    if (affected > 0)
                    {
                        updatedKeys.Add(item.NumericKey);
                        updatedCount++;
                        backgroundWorkerProceso.ReportProgress(0, new ProgressUpdate(i + 1, request.Items.Count, updatedCount, issueCount, "Foto actualizada: " + item.NormalizedKey));
                    }
                    else
                    {
                        allIssues.Add(new ProcessIssue(item.FileName, item.RawKeyText, item.NormalizedKey, "ERROR_AL_GUARDAR", "La actualizacion no devolvio registros afectados."));
                        issueCount++;
                        backgroundWorkerProceso.ReportProgress(0, new ProgressUpdate(i + 1, request.Items.Count, updatedCount, issueCount, "No se pudo guardar: " + item.NormalizedKey));
                    }
                }
                catch (Exception ex) when (ex is OutOfMemoryException || ex is ArgumentException)
                {
                    // Image.FromStream reports unreadable or unsupported image data as
                    // ArgumentException or, from GDI+, OutOfMemoryException. The filter above
                    // sends both here as IMAGEN_INVALIDA; any other failure falls to the next
                    // handler and keeps its exception message.
                    allIssues.Add(new ProcessIssue(item.FileName, item.RawKeyText, item.NormalizedKey, "IMAGEN_INVALIDA", "El archivo no pudo leerse como una imagen valida."));
                    issueCount++;
                    backgroundWorkerProceso.ReportProgress(0, new ProgressUpdate(i + 1, request.Items.Count, updatedCount, issueCount, "Imagen invalida: " + item.FileName));
                }
                catch (Exception ex)
                {
                    allIssues.Add(new ProcessIssue(item.FileName, item.RawKeyText, item.NormalizedKey, "ERROR_AL_CONVERTIR_O_GUARDAR", ex.Message));
                    issueCount++;
                    backgroundWorkerProceso.ReportProgress(0, new ProgressUpdate(i + 1, request.Items.Count, updatedCount, issueCount, "Error en archivo: " + item.FileName));
                }
            }

            // The report is written even when there are no issues. Its attempt count is the number
            // of accepted files, not the number of files in the folder.
            string reportPath = WriteIssuesReport(request.FolderPath, request.Items.Count, updatedCount, allIssues);
            e.Result = new ProcessResult(request.Items.Count, updatedCount, allIssues, reportPath);
        }

        /// <summary>
        /// Runs on the UI thread for each ReportProgress call. The percentage is always 0 and
        /// ignored, because the bar is a marquee and progress is shown as text.
        /// </summary>
        private void backgroundWorkerProceso_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            ProgressUpdate update = (ProgressUpdate)e.UserState;
            labelAvance.Text = update.Current + " de " + update.Total;
            labelResumen.Text = "Actualizadas: " + update.UpdatedCount + " | Incidencias: " + update.IssueCount;
            AgregaMensaje(update.Message);
        }

        /// <summary>
        /// The UI is re-enabled first so it is usable on both paths. On error there is no
        /// ProcessResult, so the report is marked as not generated.
        /// </summary>
        private void backgroundWorkerProceso_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ShowBusyState(false, "Listo para iniciar.");
            UpdateUiState(true);

            if (e.Error != null)
            {
                labelRutaReporte.Text = "Reporte: no generado";
                AgregaMensaje("Error general del proceso: " + e.Error.Message);
                MessageBox.Show(this,
                    "Ocurrio un error durante el proceso." + Environment.NewLine + e.Error.Message,
                    "Proceso interrumpido",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                return;
            }

            ProcessResult result = (ProcessResult)e.Result;
            // Issues.Count equals the worker's final issue counter, because every counted issue
            // was also added to the list.
            labelAvance.Text = result.TotalFiles + " de " + result.TotalFiles;
            labelResumen.Text = "Actualizadas: " + result.UpdatedCount + " | Incidencias: " + result.Issues.Count;
            labelRutaReporte.Text = "Reporte: " + result.ReportPath;
            AgregaMensaje("Proceso terminado. Fotos actualizadas: " + result.UpdatedCount + ".");
            AgregaMensaje("Reporte generado en: " + result.ReportPath);

            string finalMessage = string.Format(
                "Proceso terminado.{0}{0}" +
                "Fotos actualizadas: {1}{0}" +
                "Incidencias: {2}{0}{0}" +
                "Reporte: {3}",
                Environment.NewLine,
                result.UpdatedCount,
                result.Issues.Count,
                result.ReportPath);

            MessageBox.Show(this, finalMessage, "Proceso terminado", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Reapplies the marquee style on every call. The bar is hidden when idle, and the status
        /// text changes on every call.
        /// </summary>
        private void ShowBusyState(bool busy, string statusText)
        {
            progressBarActividad.Visible = busy;
            progressBarActividad.Style = ProgressBarStyle.Marquee;
            labelEstadoProceso.Text = statusText;
        }

        /// <summary>
        /// The folder text box is always disabled; it only shows the path chosen through the
        /// dialog.
        /// </summary>
        private void UpdateUiState(bool enabled)
        {
            buttonSeleccionarCarpeta.Enabled = enabled;
            buttonIniciarProceso.Enabled = enabled && !string.IsNullOrEmpty(_selectedFolder);
            textBoxCarpeta.Enabled = false;
        }

        /// <summary>
        /// Adds a timestamp to each entry and scrolls the list to the newest line; null or empty
        /// messages are dropped. Every caller runs on the UI thread, because worker messages arrive
        /// through the progress and completed events.
        /// </summary>
        private void AgregaMensaje(string message)
        {
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            string lineText = DateTime.Now.ToString("HH:mm:ss") + "  " + message;
            listBoxMensajes.Items.Add(lineText);
            listBoxMensajes.TopIndex = listBoxMensajes.Items.Count - 1;
        }

        /// <summary>
        /// Returns up to five padded database keys that differ from the file's unpadded key by a
        /// single digit replacement, insertion or deletion. Ranking is by the edit's distance from
        /// the rightmost digit, then replacement before a missing digit before an extra digit, then
        /// length difference, then key text. For file key 12345, database key 12346 (replacement,
        /// distance 0) ranks before 123456 (missing digit, distance 0).
        /// </summary>
        private List<string> FindCandidateSuggestions(string significantKey, HashSet<int> updatedKeys)
        {
            List<SuggestionCandidate> candidates = new List<SuggestionCandidate>();

            foreach (DbKeyInfo dbKey in _dbKeyCatalog)
            {
                // Database keys that already received a photo in this run are never suggested.
                if (updatedKeys.Contains(dbKey.NumericKey))
                {
                    continue;
                }

                SuggestionCandidate candidate;
                if (TryBuildSuggestion(significantKey, dbKey, out candidate))
                {
                    candidates.Add(candidate);
                }
            }

            candidates.Sort(delegate(SuggestionCandidate left, SuggestionCandidate right)
            {
                int comparison = left.DistanceFromRight.CompareTo(right.DistanceFromRight);
                if (comparison != 0)
                {
                    return comparison;
                }

                comparison = left.OperationPriority.CompareTo(right.OperationPriority);
                if (comparison != 0)
                {
                    return comparison;
                }

                comparison = left.LengthDifference.CompareTo(right.LengthDifference);
                if (comparison != 0)
                {
                    return comparison;
                }

                return StringComparer.Ordinal.Compare(left.DbKey.NormalizedKey, right.DbKey.NormalizedKey);
            });

            List<string> suggestions = new List<string>();
            HashSet<string> seenKeys = new HashSet<string>();

            foreach (SuggestionCandidate candidate in candidates)
            {
                if (seenKeys.Contains(candidate.DbKey.NormalizedKey))
                {
                    continue;
                }

                suggestions.Add(candidate.DbKey.NormalizedKey);
                seenKeys.Add(candidate.DbKey.NormalizedKey);

                // The list is already sorted, so stopping at MaxSuggestions keeps the best-ranked
                // keys.
                if (suggestions.Count == MaxSuggestions)
                {
                    break;
                }
            }

            return suggestions;
        }

        /// <summary>
        /// Tries a one-digit replacement first, giving priority 0 and length difference 0.
        /// Otherwise a one-digit insertion or deletion gives priority 1 or 2 and length difference
        /// 1. Keys that need more than one edit produce no candidate.
        /// </summary>
        private static bool TryBuildSuggestion(string inputSignificantKey, DbKeyInfo dbKey, out SuggestionCandidate candidate)
        {
            candidate = null;

            int replacementPosition;
            if (TrySingleReplacement(inputSignificantKey, dbKey.SignificantKey, out replacementPosition))
            {
                candidate = new SuggestionCandidate(dbKey, replacementPosition, 0, 0);
                return true;
            }

            int operationPosition;
            int operationPriority;
            if (TrySingleInsertionOrDeletion(inputSignificantKey, dbKey.SignificantKey, out operationPosition, out operationPriority))
            {
                candidate = new SuggestionCandidate(dbKey, operationPosition, operationPriority, Math.Abs(inputSignificantKey.Length - dbKey.SignificantKey.Length));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Succeeds only for equal-length strings that differ at exactly one index, and reports
        /// that index counted from the right. "12345" against "12385" differs at index 3, giving 5
        /// - 1 - 3 = 1. Identical strings fail because the difference count must be exactly 1.
        /// </summary>
        private static bool TrySingleReplacement(string source, string target, out int positionFromRight)
        {
            positionFromRight = int.MaxValue;
            if (source.Length != target.Length)
            {
                return false;
            }

            int differences = 0;
            int differencePosition = -1;

            for (int i = 0; i < source.Length; i++)
            {
                if (source[i] == target[i])
                {
                    continue;
                }

                differences++;
                differencePosition = i;
                if (differences > 1)
                {
                    return false;
                }
            }

            if (differences != 1)
            {
                return false;
            }

            positionFromRight = source.Length - 1 - differencePosition;
            return true;
        }

        /// <summary>
        /// Succeeds when the lengths differ by one and removing a single character from the longer
        /// string gives the shorter one. A two-pointer walk skips the first mismatching character
        /// of the longer string, and a second mismatch fails. Priority is 1 when the source is the
        /// shorter string and 2 when it is the longer.
        /// </summary>
        private static bool TrySingleInsertionOrDeletion(string source, string target, out int positionFromRight, out int operationPriority)
        {
            positionFromRight = int.MaxValue;
            operationPriority = int.MaxValue;

            int lengthDifference = source.Length - target.Length;
            if (Math.Abs(lengthDifference) != 1)
            {
                return false;
            }

            string shorter = source.Length < target.Length ? source : target;
            string longer = source.Length < target.Length ? target : source;

            int shorterIndex = 0;
            int longerIndex = 0;
            bool mismatchFound = false;
            int mismatchPositionInLonger = -1;

            while (shorterIndex < shorter.Length && longerIndex < longer.Length)
            {
                if (shorter[shorterIndex] == longer[longerIndex])
                {
                    shorterIndex++;
                    longerIndex++;
                    continue;
                }

                if (mismatchFound)
                {
                    return false;
                }

                mismatchFound = true;
                // With repeated digits the first differing index is skipped: "1123" against "123"
                // skips index 1, giving position 4 - 1 - 1 = 2.
                mismatchPositionInLonger = longerIndex;
                longerIndex++;
            }

            // No mismatch in the loop means the extra character is the last one: "1234" against
            // "12345" takes index 4, giving position 0.
            if (!mismatchFound)
            {
                mismatchPositionInLonger = longer.Length - 1;
            }

            positionFromRight = longer.Length - 1 - mismatchPositionInLonger;
            operationPriority = source.Length < target.Length ? 1 : 2;
            return true;
        }

        /// <summary>
        /// Opens the file read-only with shared read access and keeps the stream open while the
        /// decoded image is in use, as GDI+ requires for stream-loaded images. The output is always
        /// a 480×640 24-bit image. It is first cleared to white, so letterbox bands and transparent
        /// areas come out white, and the source is then drawn scaled into the centred rectangle.
        /// Decode failures raise the exceptions the worker maps to IMAGEN_INVALIDA.
        /// </summary>
        private static byte[] ConvertImageToJpegBytes(string filePath, int targetWidth, int targetHeight, long maxKb, long startQuality, long minQuality)
        {
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (Image source = Image.FromStream(stream))
            using (Bitmap destination = new Bitmap(targetWidth, targetHeight, PixelFormat.Format24bppRgb))
            {
                // Sets only resolution metadata; the pixel size stays at the target dimensions.
                destination.SetResolution(96f, 96f);

                using (Graphics graphics = Graphics.FromImage(destination))
                {
                    graphics.Clear(Color.White);
                    graphics.CompositingQuality = CompositingQuality.HighQuality;
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = SmoothingMode.HighQuality;

                    Rectangle destinationRectangle = CalculateDestinationRectangle(source.Width, source.Height, targetWidth, targetHeight);
                    graphics.DrawImage(source, destinationRectangle);
                }

                return SaveJpegWithSizeLimit(destination, maxKb, startQuality, minQuality);
            }
        }

        /// <summary>
        /// Picks one scale that fits the whole source inside the target, upscaling small images
        /// too, and centres the result. A 1200×1200 source gives scale min(0.4, 0.5333) = 0.4, a
        /// 480×480 drawing and offsets (0, 80), leaving white bands above and below. Math.Round on
        /// decimal rounds halves to even by default, and Math.Max keeps each side at least 1 pixel
        /// for extreme aspect ratios.
        /// </summary>
        private static Rectangle CalculateDestinationRectangle(int sourceWidth, int sourceHeight, int targetWidth, int targetHeight)
        {
            decimal scale = Math.Min((decimal)targetWidth / sourceWidth, (decimal)targetHeight / sourceHeight);

            int drawWidth = Math.Max(1, (int)Math.Round(sourceWidth * scale));
            int drawHeight = Math.Max(1, (int)Math.Round(sourceHeight * scale));

            int offsetX = (targetWidth - drawWidth) / 2;
            int offsetY = (targetHeight - drawHeight) / 2;

            return new Rectangle(offsetX, offsetY, drawWidth, drawHeight);
        }

        /// <summary>
        /// Re-encodes the whole image at falling quality until it fits. Qualities 90, 85, 80, 75
        /// and 70 are tried in turn; the first encoding within maxKb × 1024 bytes is returned, and
        /// the quality-70 encoding is returned whatever its size. The JPEG encoder is found by
        /// format GUID, and First throws if none is installed.
        /// </summary>
        private static byte[] SaveJpegWithSizeLimit(Image image, long maxKb, long startQuality, long minQuality)
        {
            ImageCodecInfo jpegCodec = ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == ImageFormat.Jpeg.Guid);
            EncoderParameters encoderParameters = new EncoderParameters(1);

            long maxBytes = maxKb * 1024L;
            long quality = startQuality;

            using (MemoryStream memoryStream = new MemoryStream())
            {
                while (true)
                {
                    // Truncating the stream also moves its position back to 0, so each attempt
                    // replaces the previous bytes instead of appending to them.
                    memoryStream.SetLength(0);
                    encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                    image.Save(memoryStream, jpegCodec, encoderParameters);

                    if (memoryStream.Length <= maxBytes || quality <= minQuality)
                    {
                        return memoryStream.ToArray();
                    }

                    // Math.Max clamps the last step, so a start quality that is not a multiple of
                    // 5 above the minimum still ends exactly at minQuality: 88 goes 83, 78, 73,
                    // 70.
                    quality = Math.Max(minQuality, quality - 5L);
                }
            }
        }

        /// <summary>
        /// Writes a UTF-8 text report into the processed folder, named with the current time to the
        /// second, and returns its full path. Issues appear in list order: pre-scan issues first,
        /// then processing issues in file order. Key lines are left out when empty, and only
        /// not-found issues carry suggestions. A write failure propagates and ends the processing
        /// worker with an error.
        /// </summary>
        private string WriteIssuesReport(string folderPath, int totalFiles, int updatedCount, List<ProcessIssue> issues)
        {
            string reportName = "Reporte_ActualizacionFotos_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".txt";
            string reportPath = Path.Combine(folderPath, reportName);

            StringBuilder builder = new StringBuilder();
            builder.AppendLine("REPORTE DE ACTUALIZACION DE FOTOS");
            builder.AppendLine("Fecha: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            builder.AppendLine("Carpeta: " + folderPath);
            builder.AppendLine("Intentos de actualizacion: " + totalFiles);
            builder.AppendLine("Fotos actualizadas: " + updatedCount);
            builder.AppendLine("Incidencias: " + issues.Count);
            builder.AppendLine();

            if (issues.Count == 0)
            {
                builder.AppendLine("Sin incidencias.");
            }
            else
            {
                foreach (ProcessIssue issue in issues)
                {
                    builder.AppendLine("Archivo: " + issue.FileName);
                    if (!string.IsNullOrEmpty(issue.OriginalKeyText))
                    {
                        builder.AppendLine("Clave leida: " + issue.OriginalKeyText);
                    }

                    if (!string.IsNullOrEmpty(issue.NormalizedKey))
                    {
                        builder.AppendLine("Clave normalizada: " + issue.NormalizedKey);
                    }

                    builder.AppendLine("Tipo de fallo: " + issue.FailureType);
                    builder.AppendLine("Detalle: " + issue.Detail);

                    if (issue.Suggestions != null && issue.Suggestions.Count > 0)
                    {
                        builder.AppendLine("Sugerencias: " + string.Join(", ", issue.Suggestions.ToArray()));
                    }

                    builder.AppendLine(new string('-', 70));
                }
            }

            File.WriteAllText(reportPath, builder.ToString(), Encoding.UTF8);
            return reportPath;
        }

        /// <summary>
        /// Pads to seven characters for display and the report: 42 becomes 0000042, and a
        /// seven-digit number is unchanged.
        /// </summary>
        private static string ToNormalizedKey(int numericKey)
        {
            return numericKey.ToString().PadLeft(7, '0');
        }

        /// <summary>
        /// Decimal text of the number, used so suggestions compare keys without padding. For
        /// positive numbers ToString has no leading zeros to trim, and zero maps to "0".
        /// </summary>
        private static string ToSignificantKey(int numericKey)
        {
            string text = numericKey.ToString();
            string trimmed = text.TrimStart('0');
            return string.IsNullOrEmpty(trimmed) ? "0" : trimmed;
        }

        /// <summary>
        /// Carries the load worker's two collections back to the UI thread through e.Result.
        /// </summary>
        private sealed class LoadResult
        {
            public LoadResult(Dictionary<int, DbKeyInfo> byNumeric, List<DbKeyInfo> catalog)
            {
                ByNumeric = byNumeric;
                Catalog = catalog;
            }

            public Dictionary<int, DbKeyInfo> ByNumeric { get; private set; }
            public List<DbKeyInfo> Catalog { get; private set; }
        }

        /// <summary>
        /// Holds one database key in three forms: the number for exact lookup, padded text for
        /// display, and unpadded text for suggestion matching.
        /// </summary>
        private sealed class DbKeyInfo
        {
            public DbKeyInfo(int numericKey, string normalizedKey, string significantKey)
            {
                NumericKey = numericKey;
                NormalizedKey = normalizedKey;
                SignificantKey = significantKey;
            }

            public int NumericKey { get; private set; }
            public string NormalizedKey { get; private set; }
            public string SignificantKey { get; private set; }
        }

        /// <summary>
        /// One accepted file. RawKeyText is the name without extension before trimming, so it can
        /// differ from the trimmed text that was parsed.
        /// </summary>
        private sealed class ProcessFileItem
        {
            public ProcessFileItem(string filePath, string fileName, int numericKey, string normalizedKey, string significantKey)
            {
                FilePath = filePath;
                FileName = fileName;
                NumericKey = numericKey;
                NormalizedKey = normalizedKey;
                SignificantKey = significantKey;
                RawKeyText = Path.GetFileNameWithoutExtension(fileName);
            }

            public string FilePath { get; private set; }
            public string FileName { get; private set; }
            public int NumericKey { get; private set; }
            public string NormalizedKey { get; private set; }
            public string SignificantKey { get; private set; }
            public string RawKeyText { get; private set; }
        }

        /// <summary>
        /// One report entry. The shorter constructor supplies an empty suggestion list and a null
        /// list is replaced by an empty one, so Suggestions is never null.
        /// </summary>
        private sealed class ProcessIssue
        {
            public ProcessIssue(string fileName, string originalKeyText, string normalizedKey, string failureType, string detail)
                : this(fileName, originalKeyText, normalizedKey, failureType, detail, new List<string>())
            {
            }

            public ProcessIssue(string fileName, string originalKeyText, string normalizedKey, string failureType, string detail, List<string> suggestions)
            {
                FileName = fileName;
                OriginalKeyText = originalKeyText;
                NormalizedKey = normalizedKey;
                FailureType = failureType;
                Detail = detail;
                Suggestions = suggestions ?? new List<string>();
            }

            public string FileName { get; private set; }
            public string OriginalKeyText { get; private set; }
            public string NormalizedKey { get; private set; }
            public string FailureType { get; private set; }
            public string Detail { get; private set; }
            public List<string> Suggestions { get; private set; }
        }

        /// <summary>
        /// Output of the pre-scan and the only argument passed to the processing worker.
        /// </summary>
        private sealed class ProcessStartRequest
        {
            public ProcessStartRequest(string folderPath, List<ProcessFileItem> items, List<ProcessIssue> preScanIssues)
            {
                FolderPath = folderPath;
                Items = items;
                PreScanIssues = preScanIssues;
            }

            public string FolderPath { get; private set; }
            public List<ProcessFileItem> Items { get; private set; }
            public List<ProcessIssue> PreScanIssues { get; private set; }
        }

        /// <summary>
        /// Snapshot of the counters, created on the worker thread and read on the UI thread by the
        /// progress handler.
        /// </summary>
        private sealed class ProgressUpdate
        {
            public ProgressUpdate(int current, int total, int updatedCount, int issueCount, string message)
            {
                Current = current;
                Total = total;
                UpdatedCount = updatedCount;
                IssueCount = issueCount;
                Message = message;
            }

            public int Current { get; private set; }
            public int Total { get; private set; }
            public int UpdatedCount { get; private set; }
            public int IssueCount { get; private set; }
            public string Message { get; private set; }
        }

        /// <summary>
        /// Result of the processing worker; Issues includes the pre-scan issues.
        /// </summary>
        private sealed class ProcessResult
        {
            public ProcessResult(int totalFiles, int updatedCount, List<ProcessIssue> issues, string reportPath)
            {
                TotalFiles = totalFiles;
                UpdatedCount = updatedCount;
                Issues = issues;
                ReportPath = reportPath;
            }

            public int TotalFiles { get; private set; }
            public int UpdatedCount { get; private set; }
            public List<ProcessIssue> Issues { get; private set; }
            public string ReportPath { get; private set; }
        }

        /// <summary>
        /// Sort keys for one suggestion: the edit's distance from the rightmost digit, and the edit
        /// kind (0 replacement, 1 digit missing from the file key, 2 extra digit in the file key).
        /// The last key is the length difference, 0 or 1.
        /// </summary>
        private sealed class SuggestionCandidate
        {
            public SuggestionCandidate(DbKeyInfo dbKey, int distanceFromRight, int operationPriority, int lengthDifference)
            {
                DbKey = dbKey;
                DistanceFromRight = distanceFromRight;
                OperationPriority = operationPriority;
                LengthDifference = lengthDifference;
            }

            public DbKeyInfo DbKey { get; private set; }
            public int DistanceFromRight { get; private set; }
            public int OperationPriority { get; private set; }
            public int LengthDifference { get; private set; }
        }

        /// <summary>
        /// Disposes the components container, when present, only on explicit disposal, before the
        /// base form cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires every event handler above: Load and Shown on the form,
        /// Click on both buttons, and DoWork, ProgressChanged and RunWorkerCompleted on the
        /// workers. Only the processing worker enables progress reporting, which its ReportProgress
        /// calls require. The instructions label text comes from the form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormAsignaFotosAlumnos));
            this.labelTitulo = new System.Windows.Forms.Label();
            this.labelInstrucciones = new System.Windows.Forms.Label();
            this.groupBoxCarpeta = new System.Windows.Forms.GroupBox();
            this.buttonSeleccionarCarpeta = new System.Windows.Forms.Button();
            this.textBoxCarpeta = new System.Windows.Forms.TextBox();
            this.buttonIniciarProceso = new System.Windows.Forms.Button();
            this.progressBarActividad = new System.Windows.Forms.ProgressBar();
            this.labelEstadoProceso = new System.Windows.Forms.Label();
            this.labelClavesCargadas = new System.Windows.Forms.Label();
            this.labelAvanceTitulo = new System.Windows.Forms.Label();
            this.labelAvance = new System.Windows.Forms.Label();
            this.labelResumen = new System.Windows.Forms.Label();
            this.labelRutaReporte = new System.Windows.Forms.Label();
            this.groupBoxMensajes = new System.Windows.Forms.GroupBox();
            this.listBoxMensajes = new System.Windows.Forms.ListBox();
            this.folderBrowserDialogFotos = new System.Windows.Forms.FolderBrowserDialog();
            this.backgroundWorkerCargaInicial = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerProceso = new System.ComponentModel.BackgroundWorker();
            this.groupBoxCarpeta.SuspendLayout();
            this.groupBoxMensajes.SuspendLayout();
            this.SuspendLayout();
            // labelTitulo
            this.labelTitulo.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelTitulo.Location = new System.Drawing.Point(17, 15);
            this.labelTitulo.Name = "labelTitulo";
            this.labelTitulo.Size = new System.Drawing.Size(685, 29);
            this.labelTitulo.TabIndex = 0;
            this.labelTitulo.Text = "ACTUALIZACION DE FOTOS ALUMNOS";
            this.labelTitulo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // labelInstrucciones
            this.labelInstrucciones.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelInstrucciones.Font = new System.Drawing.Font("Arial", 10F);
            this.labelInstrucciones.Location = new System.Drawing.Point(17, 58);
            this.labelInstrucciones.Name = "labelInstrucciones";
            this.labelInstrucciones.Size = new System.Drawing.Size(685, 82);
            this.labelInstrucciones.TabIndex = 1;
            this.labelInstrucciones.Text = resources.GetString("labelInstrucciones.Text");
            // groupBoxCarpeta
            this.groupBoxCarpeta.Controls.Add(this.buttonSeleccionarCarpeta);
            this.groupBoxCarpeta.Controls.Add(this.textBoxCarpeta);
            this.groupBoxCarpeta.Location = new System.Drawing.Point(17, 155);
            this.groupBoxCarpeta.Name = "groupBoxCarpeta";
            this.groupBoxCarpeta.Size = new System.Drawing.Size(685, 76);
            this.groupBoxCarpeta.TabIndex = 2;
            this.groupBoxCarpeta.TabStop = false;
            this.groupBoxCarpeta.Text = "Carpeta de imagenes";
            // buttonSeleccionarCarpeta
            this.buttonSeleccionarCarpeta.Location = new System.Drawing.Point(568, 30);
            this.buttonSeleccionarCarpeta.Name = "buttonSeleccionarCarpeta";
            this.buttonSeleccionarCarpeta.Size = new System.Drawing.Size(101, 28);
            this.buttonSeleccionarCarpeta.TabIndex = 1;
            this.buttonSeleccionarCarpeta.Text = "Seleccionar...";
            this.buttonSeleccionarCarpeta.UseVisualStyleBackColor = true;
            this.buttonSeleccionarCarpeta.Click += new System.EventHandler(this.buttonSeleccionarCarpeta_Click);
            // textBoxCarpeta
            this.textBoxCarpeta.Location = new System.Drawing.Point(17, 33);
            this.textBoxCarpeta.Name = "textBoxCarpeta";
            this.textBoxCarpeta.ReadOnly = true;
            this.textBoxCarpeta.Size = new System.Drawing.Size(533, 26);
            this.textBoxCarpeta.TabIndex = 0;
            // buttonIniciarProceso
            this.buttonIniciarProceso.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
            this.buttonIniciarProceso.Location = new System.Drawing.Point(17, 247);
            this.buttonIniciarProceso.Name = "buttonIniciarProceso";
            this.buttonIniciarProceso.Size = new System.Drawing.Size(169, 38);
            this.buttonIniciarProceso.TabIndex = 3;
            this.buttonIniciarProceso.Text = "Iniciar actualizacion";
            this.buttonIniciarProceso.UseVisualStyleBackColor = true;
            this.buttonIniciarProceso.Click += new System.EventHandler(this.buttonIniciarProceso_Click);
            // progressBarActividad
            this.progressBarActividad.Location = new System.Drawing.Point(208, 252);
            this.progressBarActividad.MarqueeAnimationSpeed = 25;
            this.progressBarActividad.Name = "progressBarActividad";
            this.progressBarActividad.Size = new System.Drawing.Size(494, 23);
            this.progressBarActividad.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBarActividad.TabIndex = 4;
            // labelEstadoProceso
            this.labelEstadoProceso.AutoSize = true;
            this.labelEstadoProceso.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
            this.labelEstadoProceso.Location = new System.Drawing.Point(17, 300);
            this.labelEstadoProceso.Name = "labelEstadoProceso";
            this.labelEstadoProceso.Size = new System.Drawing.Size(117, 16);
            this.labelEstadoProceso.TabIndex = 5;
            this.labelEstadoProceso.Text = "Estado: iniciando";
            // labelClavesCargadas
            this.labelClavesCargadas.AutoSize = true;
            this.labelClavesCargadas.Location = new System.Drawing.Point(17, 327);
            this.labelClavesCargadas.Name = "labelClavesCargadas";
            this.labelClavesCargadas.Size = new System.Drawing.Size(163, 18);
            this.labelClavesCargadas.TabIndex = 6;
            this.labelClavesCargadas.Text = "Datos de validacion: 0";
            // labelAvanceTitulo
            this.labelAvanceTitulo.AutoSize = true;
            this.labelAvanceTitulo.Location = new System.Drawing.Point(17, 352);
            this.labelAvanceTitulo.Name = "labelAvanceTitulo";
            this.labelAvanceTitulo.Size = new System.Drawing.Size(64, 18);
            this.labelAvanceTitulo.TabIndex = 7;
            this.labelAvanceTitulo.Text = "Avance:";
            // labelAvance
            this.labelAvance.AutoSize = true;
            this.labelAvance.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold);
            this.labelAvance.Location = new System.Drawing.Point(82, 349);
            this.labelAvance.Name = "labelAvance";
            this.labelAvance.Size = new System.Drawing.Size(50, 18);
            this.labelAvance.TabIndex = 8;
            this.labelAvance.Text = "0 de 0";
            // labelResumen
            this.labelResumen.AutoSize = true;
            this.labelResumen.Location = new System.Drawing.Point(17, 378);
            this.labelResumen.Name = "labelResumen";
            this.labelResumen.Size = new System.Drawing.Size(220, 18);
            this.labelResumen.TabIndex = 9;
            this.labelResumen.Text = "Actualizadas: 0 | Incidencias: 0";
            // labelRutaReporte
            this.labelRutaReporte.AutoEllipsis = true;
            this.labelRutaReporte.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelRutaReporte.Location = new System.Drawing.Point(17, 405);
            this.labelRutaReporte.Name = "labelRutaReporte";
            this.labelRutaReporte.Size = new System.Drawing.Size(685, 37);
            this.labelRutaReporte.TabIndex = 10;
            this.labelRutaReporte.Text = "Reporte: pendiente";
            this.labelRutaReporte.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // groupBoxMensajes
            this.groupBoxMensajes.Controls.Add(this.listBoxMensajes);
            this.groupBoxMensajes.Location = new System.Drawing.Point(17, 456);
            this.groupBoxMensajes.Name = "groupBoxMensajes";
            this.groupBoxMensajes.Size = new System.Drawing.Size(685, 183);
            this.groupBoxMensajes.TabIndex = 11;
            this.groupBoxMensajes.TabStop = false;
            this.groupBoxMensajes.Text = "Mensajes del proceso";
            // listBoxMensajes
            this.listBoxMensajes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxMensajes.FormattingEnabled = true;
            this.listBoxMensajes.HorizontalScrollbar = true;
            this.listBoxMensajes.ItemHeight = 18;
            this.listBoxMensajes.Location = new System.Drawing.Point(3, 22);
            this.listBoxMensajes.Name = "listBoxMensajes";
            this.listBoxMensajes.Size = new System.Drawing.Size(679, 158);
            this.listBoxMensajes.TabIndex = 0;
            // backgroundWorkerCargaInicial
            this.backgroundWorkerCargaInicial.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerCargaInicial_DoWork);
            this.backgroundWorkerCargaInicial.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerCargaInicial_RunWorkerCompleted);
            // backgroundWorkerProceso
            this.backgroundWorkerProceso.WorkerReportsProgress = true;
            this.backgroundWorkerProceso.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerProceso_DoWork);
            this.backgroundWorkerProceso.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorkerProceso_ProgressChanged);
            this.backgroundWorkerProceso.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerProceso_RunWorkerCompleted);
            // FormAsignaFotosAlumnos
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(214, 221, 231);
            this.ClientSize = new System.Drawing.Size(724, 656);
            this.Controls.Add(this.groupBoxMensajes);
            this.Controls.Add(this.labelRutaReporte);
            this.Controls.Add(this.labelResumen);
            this.Controls.Add(this.labelAvance);
            this.Controls.Add(this.labelAvanceTitulo);
            this.Controls.Add(this.labelClavesCargadas);
            this.Controls.Add(this.labelEstadoProceso);
            this.Controls.Add(this.progressBarActividad);
            this.Controls.Add(this.buttonIniciarProceso);
            this.Controls.Add(this.groupBoxCarpeta);
            this.Controls.Add(this.labelInstrucciones);
            this.Controls.Add(this.labelTitulo);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "FormAsignaFotosAlumnos";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Actualiza Fotos de Alumnos";
            this.Load += new System.EventHandler(this.FormAsignaFotosAlumnos_Load);
            this.Shown += new System.EventHandler(this.FormAsignaFotosAlumnos_Shown);
            this.groupBoxCarpeta.ResumeLayout(false);
            this.groupBoxCarpeta.PerformLayout();
            this.groupBoxMensajes.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
