/*
 * Shows JADE server installations in one grid and colours each row by service state, running JADE
 * processes, database and app-server ports, TLS, SDS links, service account and whether the
 * binaries exist. Rows come from two sources: installed Windows services that run jadserv.exe, and
 * folders found under search paths stored in an .ini file. DoReloadAll rebuilds listOfServices
 * from a process snapshot, the service list and the search paths, and UpdateUI colours each row;
 * rows, selection and entries are tied together through the GUID column. Three System.Timers
 * timers drive periodic work: a full reload every 60 s, network counts every 2 s and the restart
 * queue every 1 s. Service and process change events patch single rows, and the timer handlers
 * marshal list changes to the UI thread with Invoke. The row context menu starts, stops, restarts
 * or deletes services, runs bundled utilities and updates the BrasaTecWrappers tool, and a
 * BackgroundWorker fills the JADE version columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using BrasaTec.Common;
using BrasaTec.Common.Collections;
using BrasaTec.Common.Download;
using BrasaTec.Common.Extension;
using BrasaTec.Common.FileIO;
using BrasaTec.Common.Icons;
using BrasaTec.Common.MessageBox;
using BrasaTec.Common.Network;
using BrasaTec.Common.Processes;
using BrasaTec.Common.Service;
using BrasaTec.Common.Update;

namespace BrasaTec
{
  public class MultiServiceManagerForm : Form
  {
    /// <summary>
    /// Names of services waiting to be started again as part of a restart. DoServiceOperation and
    /// DoAllServiceOperation add names after stopping a service, and RestartServiceTimerOnTick
    /// removes each name once that service is stopped or no longer installed.
    /// </summary>
    private readonly List<string> _serviceNameRestart = new List<string>();
    /// <summary>
    /// Process names, without extension, that count as JADE processes. Both the full scan in
    /// LoadProcessIsRunning and the creation handler compare against this list, ignoring case.
    /// </summary>
    private readonly List<string> jadeProcessNames = new List<string> {"jade", "jadclient", "jadrap"};
    /// <summary>
    /// Snapshot of running JADE processes that UpdateUI reads to label and colour rows.
    /// LoadProcessIsRunning rebuilds it in full, and the create and delete handlers then patch it
    /// one process at a time through BeginInvoke.
    /// </summary>
    private readonly List<ProcessStatus> processStatusList = new List<ProcessStatus>();
    /// <summary>
    /// GUIDs of the rows selected before a grid rebuild, kept so RestoreSelectedRows can select the
    /// same entries again afterwards.
    /// </summary>
    private List<string> 
      selectedRowsList = new List<string>();

    /// <summary>
    /// Runs GetJadeFileInfo off the UI thread; UpdateJadeVersionInfo starts it only when it is
    /// idle.
    /// </summary>
    private readonly BackgroundWorker jadeVersionBackgroundWorker = new BackgroundWorker {WorkerSupportsCancellation = true};
    private MenuItem
      _mnuAdvanced;

    private MenuItem _mnuAllSystems;
    private MenuItem _mnuDeleteService;
    private MenuItem _mnuOpenFolder;
    private MenuItem _mnuRestart;
    private MenuItem _mnuRun;
    private MenuItem _mnuStart;
    private MenuItem _mnuStop;
    private MenuItem _mnuUtilities;
    private ContextMenu _serviceContextMenu;
    /// <summary>
    /// Settings read from and written to the .ini next to the executable, holding the window
    /// placement and the list of search paths.
    /// </summary>
    private readonly AppSettings appSettings;
    /// <summary>
    /// Entries built from the configured search paths; they are rebuilt on each reload and merged
    /// into the grid after the service rows.
    /// </summary>
    private readonly List<ServiceDataGridViewEntry> listOfSearchedPaths;
    /// <summary>
    /// The grid's data source: each displayed row is one entry here, and rows are matched back to
    /// entries through the GUID column.
    /// </summary>
    private readonly SortableBindingList<ServiceDataGridViewEntry> listOfServices;
    private readonly System.Timers.Timer refreshTimer;
    private readonly System.Timers.Timer networkRefreshTimer;
    private readonly System.Timers.Timer restartServiceTimer;
    private readonly WindowsServices windowsServices;
    /// <summary>
    /// Number of services last seen by WindowsServicesOnOnChange, used to trigger a full reload
    /// only when the count changes.
    /// </summary>
    private int currentServiceCount;
    private ProcessEventMonitor processEventMonitor;

    public bool DebugMode;

    public string TitleBase;
    /// <summary>
    /// Set while an F5 refresh is running, so a repeated key press is ignored until that refresh
    /// finishes.
    /// </summary>
    private bool refreshing;

    private IContainer components;
    private DataGridView statusMultiServerFormDataGridView;
    private DataGridViewTextBoxColumn serviceNameDataGridViewTextBoxColumn;
    private DataGridViewTextBoxColumn serviceStatusDataGridViewTextBoxColumn;
    private DataGridViewTextBoxColumn dBPortDataGridViewTextBoxColumn;
    private DataGridViewTextBoxColumn appPortsDataGridViewTextBoxColumn;
    private DataGridViewTextBoxColumn ThinClients;
    private DataGridViewTextBoxColumn SSL;
    private DataGridViewTextBoxColumn appServersDataGridViewTextBoxColumn;
    private DataGridViewTextBoxColumn JADEVersion;
    private DataGridViewTextBoxColumn AppVersion;
    private DataGridViewTextBoxColumn startTypeDataGridViewTextBoxColumn;
    private DataGridViewTextBoxColumn serviceUserDataGridViewTextBoxColumn;
    private DataGridViewTextBoxColumn pathDataGridViewTextBoxColumn;

    /// <summary>
    /// Builds the grid, menus and worker first because later steps bind to them, then reads
    /// settings and starts service polling and the three timers. Passing --debug in any letter case
    /// turns on debug logging and debug title messages.
    /// </summary>
    public MultiServiceManagerForm(string[] args)
    {
      InitializeComponent();
      InitializeContextMenus();
      InitializeJadeVersionBackgroundWorker();

      IconUtil.Instance.SetIcon(this, ApplicationX.ExecutablePath);

      var version = "";

      try
      {
        // If the file version cannot be read, the title shows no version number.
        version = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
      }
      catch
      {
        // ignored
      }

      TitleBase = "Multi Server Manager " + version;
      Text = TitleBase;

      foreach (var arg in args)
        if (arg.EqualsI("--debug"))
          DebugMode = true;

      DebugWriter.Instance.StartLogging(DebugMode);

      var iniFilePath = Path.ChangeExtension(ApplicationX.ExecutablePath, ".ini");
      // On first run the .ini is created with IsSet false, which makes the Load handler size the
      // window to its contents instead of restoring a saved position, and with an empty
      // search-path count.
      if (!IoUtil.CheckExistsFile(iniFilePath))
      {
        IniStatic.IniWriteValue("AppSettings", "IsSet", "false", iniFilePath);
        IniStatic.IniWriteValue("SearchPaths", "count", "0", iniFilePath);
      }

      appSettings = new AppSettings(iniFilePath);

      listOfSearchedPaths = new List<ServiceDataGridViewEntry>();

      listOfServices = new SortableBindingList<ServiceDataGridViewEntry>
      {
        AllowNew = true,
        RaiseListChangedEvents = true,
      };
      // Binding before anything is added lets each entry appear in the grid as soon as it is added
      // to the list.
      statusMultiServerFormDataGridView.DataSource = listOfServices;

      // Services are filtered by the jadserv.exe executable; OnChange comes from WindowsServices
      // polling, started here at a one-second interval.
      windowsServices = new WindowsServices(new List<string> {"jadserv.exe"});
      windowsServices.OnChange += WindowsServicesOnOnChange;
      windowsServices.LoadServices();
      windowsServices.StartUpdateTimer(1000);

      // Fills listOfSearchedPaths from the settings just loaded; every full reload repeats this
      // after re-reading the search paths from the .ini.
      PopulateListOfSearchPaths();

      processEventMonitor = new ProcessEventMonitor(1);
      // On Windows major version 6 or later the monitor reports single process creations and
      // exits, which patch the rows of one folder. On older versions only the periodic change
      // event is wired, and each event reloads the whole grid. The monitor itself is started in
      // the Load handler.
      if (Environment.OSVersion.Version.Major >= 6)
      {
        processEventMonitor.CreateOnChange += ProcessesCreateOnChange;
        processEventMonitor.DeleteOnChange += ProcessesDeleteOnChange;
      }
      else
      {
        processEventMonitor.TimerOnChange += ProcessesTimerOnChange;
      }

      // Full reload plus version re-read every 60 s. Elapsed runs on a thread-pool thread, so
      // ReloadAll marshals the reload to the UI thread.
      refreshTimer = new System.Timers.Timer();
      refreshTimer.Interval = 60000;
      refreshTimer.Elapsed += RefreshTimerOnTick;
      refreshTimer.Start();

      // Every 2 s the TCP table is refreshed, and then thin clients and SDS connections are
      // recounted for each row.
      networkRefreshTimer = new System.Timers.Timer();
      networkRefreshTimer.Interval = 2000;
      networkRefreshTimer.Elapsed += NetworkRefreshTimerOnTick;
      networkRefreshTimer.Start();

      // Every 1 s a queued restart is started once its service has reached Stopped.
      restartServiceTimer = new System.Timers.Timer();
      restartServiceTimer.Interval = 1000;
      restartServiceTimer.Elapsed += RestartServiceTimerOnTick;
      restartServiceTimer.Start();
    }

    public void DebugSetTitle(string data)
    {
      if (DebugMode)
        SetTitle(data);
    }

    /// <summary>
    /// An empty string restores the base title with a trailing space.
    /// </summary>
    public void SetTitle(string data)
    {
      Text = TitleBase + " " + data;
    }

    public static void DebugWriteLine(string data)
    {
      DebugWriter.Instance.WriteLine(data);
    }

    /// <summary>
    /// The TCP table is refreshed on the timer thread. The per-row recount goes through Invoke
    /// because the entries are bound to the grid, and Invoke blocks this thread until the recount
    /// is done.
    /// </summary>
    private void NetworkRefreshTimerOnTick(object sender, EventArgs e)
    {
      DebugWriteLine("NetworkRefreshTimerOnTick Start");

      DebugWriteLine("RefreshTcpTable Start");
      DataInstance.Instance.RefreshTcpTable();
      DebugWriteLine("RefreshTcpTable End");

      Invoke(new Action(() =>
      {
        foreach (var current in listOfServices)
        {
          current?.RefreshThinClientsCount();
          current?.RefreshSDSCount();
        }
      }));

      DebugWriteLine("NetworkRefreshTimerOnTick End");
    }

    /// <summary>
    /// Grid data errors are swallowed, so a bad cell value neither throws nor shows a dialog.
    /// </summary>
    private void statusMultiServerFormDataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
      e.ThrowException = false;
      e.Cancel = false;
    }

    /// <summary>
    /// Updates the row that has the same GUID. When no such row exists, it adds a new entry built
    /// from the path alone, which gets its own GUID; the local GUID is switched to it so the lookup
    /// below finds the new row. Returns true when a row was added.
    /// </summary>
    private bool AddUpdateRow(ServiceDataGridViewEntry current, bool reloadAll = false)
    {
      var addedItem = false;
      var GUID = current.GUID;
      var serviceDGVE = listOfServices.FirstOrDefault(item => item.GUID.EqualsI(GUID));
      if (serviceDGVE != null)
      {
        serviceDGVE.UpdateValues(current, reloadAll);
      }
      else
      {
        var newEntry = new ServiceDataGridViewEntry(current.Path);
        GUID = newEntry.GUID;
        listOfServices.Add(newEntry);
        addedItem = true;
      }

      // The entry is looked up again from the list so UpdateUI colours the bound entry rather than
      // the one passed in.
      var entry = listOfServices.FirstOrDefault(item => item.GUID.EqualsI(GUID));
      UpdateUI(entry);

      return addedItem;
    }

    /// <summary>
    /// Service variant: rows are keyed by the service's GUID, a new entry is built from the full
    /// service values, and those values go to UpdateUI so the colouring can use the service state.
    /// </summary>
    private bool AddUpdateRow(ServiceControllerXValues current, bool reloadAll = false)
    {
      var addedItem = false;
      var serviceDGVE = listOfServices.FirstOrDefault(item => item.GUID.EqualsI(current.GUID));
      if (serviceDGVE != null)
      {
        serviceDGVE.UpdateValues(current, reloadAll);
      }
      else
      {
        var newEntry = new ServiceDataGridViewEntry(current);
        listOfServices.Add(newEntry);
        addedItem = true;
      }

      var entry = listOfServices.FirstOrDefault(item => item.GUID.EqualsI(current.GUID));
      UpdateUI(entry, current);

      return addedItem;
    }

    /// <summary>
    /// Rebuilds the process snapshot from scratch. Processes with an Id of 100 or less are skipped,
    /// and the name check keeps only exact names from jadeProcessNames, ignoring case.
    /// </summary>
    private void LoadProcessIsRunning()
    {
      processStatusList.Clear();

      var processes = new List<Process>(ProcessUtil.GetProcessesByNames(jadeProcessNames));
      foreach (var process in processes)
      {
        if (process.Id <= 100)
          continue;

        if(jadeProcessNames.Contains(process.ProcessName, StringComparer.InvariantCultureIgnoreCase))
          processStatusList.Add(new ProcessStatus(process, true));
      }
    }

    /// <summary>
    /// Saves the window state into appSettings; IsSet true makes the next start restore this
    /// placement. Each shutdown step has its own try, so a failure in one step still lets the
    /// others run.
    /// </summary>
    private void MultiServiceManagerForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      appSettings.IsMaximized = WindowState == FormWindowState.Maximized;
      appSettings.WindowPosition = DesktopBounds;
      appSettings.IsSet = true;

      // ReSharper disable once EmptyGeneralCatchClause
      try
      {
        processEventMonitor.Stop();
      }
      catch
      {
      }

      // ReSharper disable once EmptyGeneralCatchClause
      try
      {
        refreshTimer.Stop();
      }
      catch
      {
      }

      // ReSharper disable once EmptyGeneralCatchClause
      try
      {
        windowsServices.StopUpdateTimer();
      }
      catch
      {
      }

      DebugWriter.Instance.StopLogging();
    }

    /// <summary>
    /// F5 reloads synchronously on the UI thread. SuppressKeyPress keeps the key from reaching the
    /// grid, and the refreshing flag drops further F5 presses until the reload returns.
    /// </summary>
    private void MultiServiceManagerForm_KeyDown(object sender, KeyEventArgs e)
    {
      DebugWriteLine("MultiServiceManagerForm_KeyDown");

      if (e.KeyCode == Keys.F5)
      {
        if (refreshing)
          return;

        refreshing = true;
        SetTitle("Refreshing");
        e.SuppressKeyPress = true;

        ReloadAll();

        UpdateJadeVersionInfo();

        SetTitle("");
        refreshing = false;

        statusMultiServerFormDataGridView.Invalidate();
      }
    }

    /// <summary>
    /// Hides the bookkeeping columns that the data source exposes, sorts by service name, loads the
    /// rows and then places the window. Process monitoring starts only after this first load, when
    /// processStatusList and the rows already exist.
    /// </summary>
    private void MultiServiceManagerForm_Load(object sender, EventArgs e)
    {
      if (statusMultiServerFormDataGridView.Columns["GUID"] != null)
        statusMultiServerFormDataGridView.Columns["GUID"].Visible = false;

      if (statusMultiServerFormDataGridView.Columns["IsService"] != null)
        statusMultiServerFormDataGridView.Columns["IsService"].Visible = false;

      if (statusMultiServerFormDataGridView.Columns["PathExists"] != null)
        statusMultiServerFormDataGridView.Columns["PathExists"].Visible = false;

      // ReSharper disable once EmptyGeneralCatchClause
      try
      {
        // If sorting fails it is ignored, and the grid keeps the list order.
        var column = statusMultiServerFormDataGridView.Columns["ServiceName"];
        if (column != null) statusMultiServerFormDataGridView.Sort(column, ListSortDirection.Ascending);
      }
      catch
      {
      }

      ReloadAll();

      // There are three cases. With no saved settings the window is sized to its content; a saved
      // maximized state is restored as maximized. Otherwise the saved bounds are applied only if
      // they overlap the working area of a connected screen; if not, the designer's CenterScreen
      // placement stays. For example, bounds saved on a monitor that is no longer attached
      // intersect no screen and are skipped.
      if (!appSettings.IsSet)
      {
        SetFormSize();
      }
      else if (appSettings.IsMaximized)
      {
        WindowState = FormWindowState.Maximized;
      }
      else
      {
        var screens = Screen.AllScreens;
        var value = screens.Any(screen => screen.WorkingArea.IntersectsWith(appSettings.WindowPosition));

        if (value)
        {
          StartPosition = FormStartPosition.Manual;
          DesktopBounds = appSettings.WindowPosition;
          WindowState = FormWindowState.Normal;
        }
      }

      processEventMonitor.Start();

      UpdateJadeVersionInfo();
    }

    /// <summary>
    /// A configured path becomes one entry when Utils.HasJadRap accepts it. Otherwise only its
    /// direct subfolders are checked, one level deep. For example, C:\Jade failing the check, with
    /// subfolders Sys1 and Sys2 that pass, gives two entries.
    /// </summary>
    private void PopulateListOfSearchPaths()
    {
      listOfSearchedPaths.Clear();

      var list = appSettings.SearchPathList;
      foreach (var path in list)
      {
        if (Utils.HasJadRap(path))
        {
          var sdgve = new ServiceDataGridViewEntry(path);
          listOfSearchedPaths.Add(sdgve);
        }
        else
        {
          var directoryInfo = new DirectoryInfo(path);
          var subDirs = directoryInfo.GetDirectories();
          foreach (var subdir in subDirs)
          {
            var subPath = subdir.FullName;
            if (Utils.HasJadRap(subPath))
            {
              var sdgve = new ServiceDataGridViewEntry(subPath);
              listOfSearchedPaths.Add(sdgve);
            }
          }
        }
      }
    }

    /// <summary>
    /// Runs on a timer thread. ReloadAll marshals the reload to the UI thread, and
    /// UpdateJadeVersionInfo starts the worker if it is idle.
    /// </summary>
    private void RefreshTimerOnTick(object sender, EventArgs e)
    {
      DebugWriteLine("RefreshTimerOnTick Start");

      SetTitle("Refreshing");

      ReloadAll();

      UpdateJadeVersionInfo();

      SetTitle("");

      DebugWriteLine("RefreshTimerOnTick End");
    }

    /// <summary>
    /// Entry point for a full reload from any thread; Invoke blocks the caller until DoReloadAll
    /// has finished on the UI thread.
    /// </summary>
    private void ReloadAll()
    {
      if(InvokeRequired)
      {
        Invoke(new Action(DoReloadAll));
      }
      else
      {
        DoReloadAll();
      }
    }

    /// <summary>
    /// The order of steps matters. The process snapshot is taken before rows are added because
    /// UpdateUI reads it while colouring each row. Service rows are added before search-path rows
    /// so UpdateAllSearchPaths can skip folders already shown as a service.
    /// </summary>
    private void DoReloadAll()
    {
      DebugWriteLine("ReloadAll Start");

      listOfServices.Clear();
      appSettings.LoadSearchPaths();
      PopulateListOfSearchPaths();

      DebugWriteLine("LoadProcessIsRunning Start");
      LoadProcessIsRunning();
      DebugWriteLine("LoadProcessIsRunning End");

      DebugWriteLine("UpdateAllJadeServices Start");
      UpdateAllJadeServices(true);
      DebugWriteLine("UpdateAllJadeServices End");

      DebugWriteLine("UpdateAllSearchPaths Start");
      UpdateAllSearchPaths(true);
      DebugWriteLine("UpdateAllSearchPaths End");

      DebugWriteLine("ReloadAll End");
    }

    /// <summary>
    /// Sizes the window to the visible rows and columns plus its borders, and maximizes it when
    /// that size would nearly fill the screen. Example: rows of 200 px plus a 23 px header, and a
    /// border of 39 + 4, give a height of 266; columns of 1000 + 20 give a width of 1020. On a
    /// 1920×1080 screen both stay under the limits of 1030 and 1900, so the window is shown at
    /// normal size and centred.
    /// </summary>
    private void SetFormSize()
    {
      var screenHeight = 0;
      var screenWidth = 0;

      try
      {
        var bounds = Screen.FromControl(statusMultiServerFormDataGridView).Bounds;
        screenHeight = bounds.Height;
        screenWidth = bounds.Width;
      }
      catch (Exception exception)
      {
        // A failed screen lookup leaves both sizes at zero, which selects the first branch below.
        Console.WriteLine(exception);
      }

      const DataGridViewElementStates states = DataGridViewElementStates.Visible;
      var totalVisibleHeight = statusMultiServerFormDataGridView.Rows.GetRowsHeight(states) + statusMultiServerFormDataGridView.ColumnHeadersHeight;
      var totalVisibleWidth = statusMultiServerFormDataGridView.Columns.GetColumnsWidth(states);

      // Format the whole form
      var borderHeight = Size.Height - ClientRectangle.Height;
      borderHeight += 4;
      var height = totalVisibleHeight + borderHeight;
      var width = totalVisibleWidth + 20;

      // If could not get a screen resolution just set something
      if (screenHeight <= 0 || screenWidth <= 0)
      {
        WindowState = FormWindowState.Normal;
        Top = 50;
        Size = new Size(width, height);
      }
      else if (height >= screenHeight - 50 || width >= screenWidth - 20)
      {
        WindowState = FormWindowState.Maximized;
      }
      else
      {
        WindowState = FormWindowState.Normal;
        Top = 50;
        Size = new Size(width, height);
      }

      CenterToScreen();
    }

    /// <summary>
    /// GUIDs are stored because rows are removed and re-added during a reload. The selection is
    /// then cleared, so the rebuild starts with no rows selected.
    /// </summary>
    private void SaveSelectedRows()
    {
      selectedRowsList.Clear();
      if (statusMultiServerFormDataGridView.SelectedRows.Count > 0)
        foreach (DataGridViewRow dataGridViewRow in statusMultiServerFormDataGridView.SelectedRows)
        {
          var guid = dataGridViewRow.Cells["GUID"].Value as string;
          if (!guid.IsNullOrEmpty())
            selectedRowsList.Add(guid);
        }
			
      statusMultiServerFormDataGridView.ClearSelection();
    }

    /// <summary>
    /// For each saved GUID, the first row with a matching GUID (ignoring case) is selected. Saved
    /// GUIDs whose rows no longer exist are dropped without notice.
    /// </summary>
    private void RestoreSelectedRows()
    {
      statusMultiServerFormDataGridView.ClearSelection();

      foreach (var selected in selectedRowsList)
        foreach (DataGridViewRow dataGridViewRow in statusMultiServerFormDataGridView.Rows)
        {
          var guid = dataGridViewRow.Cells["GUID"].Value as string;
          if (selected.EqualsI(guid))
          {
            // The matching row is selected again by GUID.
            dataGridViewRow.Selected = true;
            break;
          }
        }
    }

    /// <summary>
    /// Adds or updates one row per matched service, in service-name order. The handler is removed
    /// before it is added, so repeated reloads leave each service with a single subscription from
    /// this form.
    /// </summary>
    private void UpdateAllJadeServices(bool reloadAll = false)
    {
      SaveSelectedRows();

      var final = windowsServices.Services.Where(x => x.Value.IsMatchedService).OrderBy(pair => pair.Key);
      foreach(var x in final)
      {
        if (x.Value != null)
        {
          x.Value.OnChange -= WindowsServiceOnOnChange;
          x.Value.OnChange += WindowsServiceOnOnChange;

          AddUpdateRow(x.Value.Current, reloadAll);
        }
      }

      RestoreSelectedRows();
    }

    /// <summary>
    /// Search-path entries whose path already appears in a row, compared ignoring case, are
    /// skipped, so a folder installed as a service appears only once.
    /// </summary>
    private void UpdateAllSearchPaths(bool reloadAll = false)
    {
      SaveSelectedRows();

      foreach (var current in listOfSearchedPaths)
      {
        if (!listOfServices.Any(item => item.Path.EqualsI(current.Path)))
        {
          AddUpdateRow(current, reloadAll);
        }
      }

      RestoreSelectedRows();
    }

    /// <summary>
    /// Re-colours the rows for one folder after a process starts or exits. Service rows pass their
    /// live service values, so the status column also reflects the service state.
    /// </summary>
    private void UpdatePathEntry(string path)
    {
      if (string.IsNullOrEmpty(path))
        return;

      var data = listOfServices.Where(x => x.Path.EqualsI(path));
      foreach (var dataGridViewEntry in data)
      {
        if (dataGridViewEntry.IsService)
        {
          var item = windowsServices.Services.First(x => x.Value.Current.GUID == dataGridViewEntry.GUID);
          UpdateUI(dataGridViewEntry, item.Value?.Current);
        }
        else
        {
          UpdateUI(dataGridViewEntry);
        }
      }
    }

    /// <summary>
    /// Recomputes the status text and cell colours for one row from the process snapshot, the
    /// optional service values and the live port state. It returns without changes when the entry
    /// is null or its row is not in the grid, for example after a reload has cleared the list.
    /// </summary>
    private void UpdateUI(ServiceDataGridViewEntry entry, ServiceControllerXValues current = null)
    {
      if (entry == null)
        return;

      // Get Row
      var row = statusMultiServerFormDataGridView.Rows.Cast<DataGridViewRow>().Select(dataGridViewRow => new
      {
        dataGridViewRow,
        cell = dataGridViewRow.Cells["GUID"]
      }).Where(a => a.cell.Value.Equals(entry.GUID)).Select(a => a.dataGridViewRow).FirstOrDefault();

      if (row == null)
        return;

      // entry2 is the bound entry taken from the list; the caller may pass a different object that
      // has the same GUID.
      var entry2 = listOfServices.First(x => x.GUID.EqualsI(entry.GUID));

      var ServiceName = row.Cells["ServiceName"];
      var ServiceStatus = row.Cells["ServiceStatus"];
      var DBPortCell = row.Cells["DBPort"];
      var AppPortsCell = row.Cells["AppPorts"];
      var SSLCell = row.Cells["TLS"];
      var SDSCell = row.Cells["SDS"];
      var ServiceUserCell = row.Cells["ServiceUser"];
      var PathCell = row.Cells["Path"];
      #region "Service status coloring"
      var processColor = Utils.ColorWindow;

      // The first snapshot process whose file path starts with the entry's folder is used,
      // ignoring case; for example, C:\Jade\Sys1\bin\jade.exe matches the folder C:\Jade\Sys1.
      // JadRap counts only when that process is neither single-user nor multi-user.
      var exeProcess = processStatusList.Find(x => x.FilePath.StartsWithI(entry.Path));
      var exeRunning = exeProcess != null;
      var singleUser = exeProcess != null && exeProcess.SingleUser;
      var multiUser = exeProcess != null && exeProcess.MultiUser;
      var isJadrap = !singleUser && !multiUser && exeProcess != null && exeProcess.ProcessName.EqualsI("jadrap");

      var cellColor = processColor;
      // Starting colour from the service state: red for stopped and paused states, blue for start
      // or stop pending, window colour otherwise.
      if (current != null)
      {
        cellColor = current.Status switch
        {
          ServiceControllerStatus.Running => Utils
            .ColorWindow,
          ServiceControllerStatus.StartPending =>
            Color.DeepSkyBlue,
          ServiceControllerStatus.Stopped => Color.Red,
          ServiceControllerStatus.StopPending =>
            Color.DeepSkyBlue,
          ServiceControllerStatus.Paused => Color.Red,
          ServiceControllerStatus.PausePending => Color.Red,
          ServiceControllerStatus.ContinuePending => Color.Red,
          _ => Utils.ColorWindow
        };
      }

      // A single-user, multi-user or jadrap process marks the status yellow and gives it its own
      // label.
      if ((singleUser | multiUser) || isJadrap)
        cellColor = Color.Yellow;

      if (singleUser)
        ServiceStatus.Value = "SingleUser";

      if (multiUser)
        ServiceStatus.Value = "MultiUser";

      if (isJadrap)
        ServiceStatus.Value = "JadRap";

      // For a service row with a known status other than Stopped, the text and colour are taken
      // from the service again, replacing any yellow process label set above. A stopped service
      // keeps its process label if it has one.
      if (entry2.IsService)
      {
        if (current != null && current.Status == ServiceControllerStatus.Stopped)
        {
          if (!singleUser && !multiUser && !isJadrap && !ServiceStatus.Value.Equals("Stopped"))
            ServiceStatus.Value = "Stopped";
        }
        else if (current != null && current.Status.HasValue)
        {
          ServiceStatus.Value = current.Status.ToString();

          cellColor = current.Status switch
          {
            ServiceControllerStatus.Running => Utils
              .ColorWindow,
            ServiceControllerStatus.StartPending =>
              Color.DeepSkyBlue,
            ServiceControllerStatus.Stopped => Color.Red,
            ServiceControllerStatus.StopPending =>
              Color.DeepSkyBlue,
            ServiceControllerStatus.Paused => Color.Red,
            ServiceControllerStatus.PausePending => Color.Red,
            ServiceControllerStatus.ContinuePending => Color.Red,
            _ => Utils.ColorWindow
          };
        }
      }
      else
      {
        // For a folder-only row the text is a process label, "Exe Running" for any other matching
        // JADE process, or blank when no process matches.
        if (!singleUser && !multiUser && !isJadrap)
          if (exeRunning)
            ServiceStatus.Value = "Exe Running";
          else
            ServiceStatus.Value = "";
      }

      ServiceStatus.Style.BackColor = cellColor;
#endregion
      #region "Database and AppServer port coloring"
      // A service row counts as running only when the service reports Running; a folder row counts
      // as running when any matching JADE process is in the snapshot.
      var isRunning = entry2.IsService
        ? (current != null) && (current.Status == ServiceControllerStatus.Running)
        : exeRunning;

      // First get a list of tpc entries that are listening
      var connections = TcpTable.GetAllTCPConnections(true);

      // Then check if the Database port is currently in use
      var cellDBPortColor = processColor;

      // A DBPort that is not a number leaves the cell in the window colour and dbPortInt at zero,
      // which also turns off the app-server check below.
      if (int.TryParse(entry2.DBPort, out var dbPortInt))
      {
        // A null result from PortListening counts as not listening. The owning PID comes from the
        // first listening row on that port, or 0 when there is none.
        var databasePortUsed = NetworkUtil.PortListening(dbPortInt).GetValueOrDefault();
        // Get the pid of the process using the database port
        var databaseUsedByPid = connections
          .Where(tcpTableRow => tcpTableRow.State == PInvokeNetwork.MibTcpState.MibTcpStateListen)
          .Where(tcpTableRow => tcpTableRow.LocalPort == dbPortInt)
          .Select(tcpTableRow => tcpTableRow.OwningPid).FirstOrDefault();

        // Starts as true, so any exception while resolving either path leaves the port shown as
        // correct rather than as an error.
        var jadeServPathIsCorrect = true;
        try
        {
          var databaseFilePath = IoUtil.NormalizePath(ProcessUtil.GetProcessFilePath(ProcessUtil.GetProcess(databaseUsedByPid)));
          var jadeServPath = IoUtil.NormalizePath(entry2.GetJadServPath());

          jadeServPathIsCorrect = jadeServPath.EqualsI(databaseFilePath);
        }
        catch
        {
          // ignored
        }

        // If in use find out if by the current process
        if (isRunning && databasePortUsed)
        {
          // When the row is running and the port is listening, the Listening colour is used only
          // if the listener is this folder's jadserv; a listener from another path gets
          // ColourErrorInstalled. Exactly one of running or listening gives Used, and neither
          // gives Free.
          if (jadeServPathIsCorrect)
            cellDBPortColor = Utils.GetStatusColour(NetworkPortStatusEnum.Listening);
          else
            cellDBPortColor = Utils.ColourErrorInstalled;
        }
        else if (isRunning || databasePortUsed)
          cellDBPortColor = Utils.GetStatusColour(NetworkPortStatusEnum.Used);
        else
          cellDBPortColor = Utils.GetStatusColour(NetworkPortStatusEnum.Free);
      }

      DBPortCell.Style.BackColor = cellDBPortColor;
      #endregion
      #region "Appserver port coloring"
      var cellAPortsColor = processColor;

      // Checked only for a positive DBPort and a positive app-server count. If running, all ports
      // listening gives Listening and anything else gives Used. If not running, listening gives
      // Used and not listening gives Free.
      if (dbPortInt > 0 && int.TryParse(entry2.AppServers, out var numForceNumberOfAps) && numForceNumberOfAps > 0)
      {
        var appServersforced=Utils.AppServerPortsListening(dbPortInt, numForceNumberOfAps);
        if (isRunning)
        {
          if (appServersforced)
            cellAPortsColor = Utils.GetStatusColour(NetworkPortStatusEnum.Listening);
          else
            cellAPortsColor = Utils.GetStatusColour(NetworkPortStatusEnum.Used);
        }
        else
        {
          if (appServersforced)
            cellAPortsColor = Utils.GetStatusColour(NetworkPortStatusEnum.Used);
          else
            cellAPortsColor = Utils.GetStatusColour(NetworkPortStatusEnum.Free);
        }
      }
      AppPortsCell.Style.BackColor = cellAPortsColor;
      #endregion

      // The TLS cell is highlighted only when its text parses as true; text that does not parse
      // counts as false.
      var isSSL = bool.TryParse((string)SSLCell.Value, out var value) & value;
      SSLCell.Style.BackColor = isSSL ? Utils.ColourPortOkRunning : Utils.ColorWindow;

      #region "Shareddata coloring"
      var sdsColour = Utils.ColorWindow;
      // Primary and secondary are judged separately. A primary needs its port listening; a
      // secondary needs at least one connection. When both flags are set, the secondary result is
      // computed last and is what the cell shows.
      if (entry2.IsSDSPrimary || entry2.IsSDSSecondary)
      {
        if (entry2.IsSDSPrimary)
        {
          var portListening = NetworkUtil.PortListening(entry2.GetSDSPrimaryPort()).GetValueOrDefault();

          if (isRunning & portListening)
            sdsColour = Utils.GetStatusColour(NetworkPortStatusEnum.Listening);
          else if (isRunning && !portListening)
            sdsColour = Utils.GetStatusColour(NetworkPortStatusEnum.Used);
          else if (!isRunning & portListening)
            sdsColour = Utils.GetStatusColour(NetworkPortStatusEnum.Used);
          else if (!isRunning && !portListening)
            sdsColour = Utils.GetStatusColour(NetworkPortStatusEnum.Free);
        }

        if (entry2.IsSDSSecondary)
        {
          var portConnections = entry2.GetSDSPortConnections() > 0;

          if (isRunning & portConnections)
            sdsColour = Utils.GetStatusColour(NetworkPortStatusEnum.Connected, true);
          else if (isRunning && !portConnections)
            sdsColour = Utils.GetStatusColour(NetworkPortStatusEnum.Used, true);
          else if (!isRunning & portConnections)
            sdsColour = Utils.GetStatusColour(NetworkPortStatusEnum.Used, true);
          else if (!isRunning && !portConnections)
            sdsColour = Utils.ColorWindow;
        }
      }

      SDSCell.Style.BackColor = sdsColour;
      #endregion

      // Install User
      if (entry2.IsService)
        ServiceUserCell.Style.BackColor = string.IsNullOrEmpty((string) ServiceUserCell.Value) || ((string) ServiceUserCell.Value).IsLocalSystem() ? Utils.ColorWindow
          : Utils.ColourPortOkRunning;

      // The path cell turns red whenever entry2.BinsExist returns false, for service rows and
      // folder rows alike.
      PathCell.Style.BackColor = !entry2.BinsExist()
        ? Color.Red : Utils.ColorWindow;
    }

    /// <summary>
    /// Per-service change handler subscribed in UpdateAllJadeServices; it updates only that
    /// service's row, without reloadAll.
    /// </summary>
    private void WindowsServiceOnOnChange(ServiceControllerX obj)
    {
      AddUpdateRow(obj.Current);
    }

    /// <summary>
    /// A full reload runs only when the number of services changes, for example from 5 to 6 after
    /// an install. Status changes at the same count reach the grid through the per-service handler
    /// instead.
    /// </summary>
    private void WindowsServicesOnOnChange()
    {
      var newServiceCount = windowsServices.Services.Count;
      var change = currentServiceCount != newServiceCount;
      currentServiceCount = newServiceCount;

      if (!change)
        return;

      ReloadAll();
    }

    /// <summary>
    /// Used on older systems only: any reported change reloads the whole grid.
    /// </summary>
    private void ProcessesTimerOnChange()
    {
      DebugWriteLine("ProcessesTimerOnChange");

      ReloadAll();
    }

    /// <summary>
    /// A process that has already exited before GetProcessById is ignored, and so are names outside
    /// jadeProcessNames once the extension is removed. The snapshot update and re-colour are posted
    /// with BeginInvoke, so the list is changed on the UI thread without blocking the monitor.
    /// </summary>
    private void ProcessesCreateOnChange(ProcessEvent processEvent)
    {
      var processId = processEvent.Id;
      var processName = processEvent.Name;
      var processExePath = processEvent.ExecutablePath;

      DebugWriteLine($"ProcessesCreateOnChange {processId} {processName} {processExePath}");

      Process process = null;
      try
      {
        process = Process.GetProcessById(processId);
      }
      catch (ArgumentException)
      {
      }
      catch (Exception)
      {
      }

      if (process == null)
        return;

      var processNameWithoutExt = Path.GetFileNameWithoutExtension(processName);
      var isJadeProcess = jadeProcessNames.Contains(processNameWithoutExt, StringComparer.InvariantCultureIgnoreCase);

      if (!isJadeProcess)
        return;

      var folderPath = ProcessMonitorGetFolderPath(processExePath);

      BeginInvoke(new Action(() =>
      {
        processStatusList.Add(new ProcessStatus(process, isJadeProcess));

        if (!folderPath.IsNullOrEmpty())
          UpdatePathEntry(folderPath);
      }));
    }

    /// <summary>
    /// No Process lookup is made here, since the process may already be gone. The snapshot entry is
    /// matched by both Id and executable path, so a reused Id with a different path is left in
    /// place.
    /// </summary>
    private void ProcessesDeleteOnChange(ProcessEvent processEvent)
    {
      var processId = processEvent.Id;
      var processName = processEvent.Name;
      var processExePath = processEvent.ExecutablePath;

      DebugWriteLine($"ProcessesDeleteOnChange {processId} {processName} {processExePath}");

      var folderPath = ProcessMonitorGetFolderPath(processExePath);

      BeginInvoke(new Action(() =>
      {
        var processStatus = processStatusList.Find(status =>
          status.Id == processId && status.FilePath.EqualsI(processExePath));

        if (processStatus != null)
          processStatusList.Remove(processStatus);

        if (!folderPath.IsNullOrEmpty())
          UpdatePathEntry(folderPath);
      }));
    }

    /// <summary>
    /// Maps an executable path to its server base folder through JadeServerIO. It returns an empty
    /// string for empty input or when the mapping throws, and callers then skip the row update.
    /// </summary>
    private string ProcessMonitorGetFolderPath(string executablePath)
    {
      var path = "";

      if (!string.IsNullOrEmpty(executablePath))
        try
        {
          path = JadeServerIO.GetJadeServerBasePathFromPath(Path.GetDirectoryName(executablePath));
        }
        catch (Exception)
        {
        }

      return path;
    }

    /// <summary>
    /// Arrow keys replace the grid's own handling. With a selection, Up moves to the row above the
    /// first selected row and Down to the row below the last; at either end the index is out of
    /// range, the call throws and the exception is ignored, so the selection does not wrap. With no
    /// selection, Up jumps to the last row and Down to the first.
    /// </summary>
    private void statusMultiServerFormDataGridView_KeyDown(object sender, KeyEventArgs e)
    {
      // Intercept Up and Down Key Presses
      if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
      {
        e.Handled = true;
        var rowCount = statusMultiServerFormDataGridView.Rows.Count;
        if (rowCount <= 0)
          return;

        if (statusMultiServerFormDataGridView.SelectedRows.Count > 0)
        {
          var rows = statusMultiServerFormDataGridView.SelectedRows;
          var firstRow = rows[0];
          var lastRow = firstRow;
          if (rows.Count > 1)
            lastRow = rows[rows.Count - 1];

          try
          {
            if (e.KeyCode == Keys.Up)
              statusMultiServerFormDataGridView.CurrentCell =
                statusMultiServerFormDataGridView[0, firstRow.Index - 1];
            if (e.KeyCode == Keys.Down)
              statusMultiServerFormDataGridView.CurrentCell =
                statusMultiServerFormDataGridView[0, lastRow.Index + 1];
          }
          catch
          {
            // ignored
          }
        }
        else
        {
          try
          {
            if (e.KeyCode == Keys.Up)
              statusMultiServerFormDataGridView.CurrentCell = statusMultiServerFormDataGridView[0, rowCount - 1];
            if (e.KeyCode == Keys.Down)
              statusMultiServerFormDataGridView.CurrentCell = statusMultiServerFormDataGridView[0, 0];
          }
          catch
          {
          }
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();

      base.Dispose(disposing);
    }

    /// <summary>
    /// The grid fills the form, can be edited only from code, selects whole rows and hides error
    /// glyphs. KeyPreview lets the form's KeyDown see F5 before the grid does.
    /// </summary>
    private void InitializeComponent()
    {
      var alternatingRowsCellStyle = new DataGridViewCellStyle();
      statusMultiServerFormDataGridView = new DataGridView();
      ((ISupportInitialize) statusMultiServerFormDataGridView).BeginInit();
      SuspendLayout();
      // 
      // statusMultiServerFormDataGridView
      // 
      statusMultiServerFormDataGridView.AllowUserToAddRows = false;
      statusMultiServerFormDataGridView.AllowUserToDeleteRows = false;
      statusMultiServerFormDataGridView.AllowUserToOrderColumns = true;
      statusMultiServerFormDataGridView.AllowUserToResizeRows = false;
      alternatingRowsCellStyle.BackColor = Color.FromArgb(224, 224, 224);
      statusMultiServerFormDataGridView.AlternatingRowsDefaultCellStyle = alternatingRowsCellStyle;
      statusMultiServerFormDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
      statusMultiServerFormDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      statusMultiServerFormDataGridView.Dock = DockStyle.Fill;
      statusMultiServerFormDataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
      statusMultiServerFormDataGridView.Location = new Point(0, 0);
      statusMultiServerFormDataGridView.Name = "statusMultiServerFormDataGridView";
      statusMultiServerFormDataGridView.RowHeadersVisible = false;
      statusMultiServerFormDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      statusMultiServerFormDataGridView.ShowCellErrors = false;
      statusMultiServerFormDataGridView.ShowCellToolTips = false;
      statusMultiServerFormDataGridView.ShowEditingIcon = false;
      statusMultiServerFormDataGridView.ShowRowErrors = false;
      statusMultiServerFormDataGridView.Size = new Size(1044, 221);
      statusMultiServerFormDataGridView.TabIndex = 14;
      statusMultiServerFormDataGridView.DataError += statusMultiServerFormDataGridView_DataError;
      statusMultiServerFormDataGridView.KeyDown += statusMultiServerFormDataGridView_KeyDown;
      statusMultiServerFormDataGridView.MouseUp += statusMultiServerFormDataGridView_MouseUp;
      // 
      // MultiServiceManagerForm
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new Size(1044, 221);
      Controls.Add(statusMultiServerFormDataGridView);
      KeyPreview = true;
      MinimumSize = new Size(600, 127);
      Name = "MultiServiceManagerForm";
      StartPosition = FormStartPosition.CenterScreen;
      Text = "Multi Server Manager";
      FormClosing += MultiServiceManagerForm_FormClosing;
      Load += MultiServiceManagerForm_Load;
      KeyDown += MultiServiceManagerForm_KeyDown;
      ((ISupportInitialize) statusMultiServerFormDataGridView).EndInit();
      ResumeLayout(false);
    }

    #region Context Menu Main
    /// <summary>
    /// The Online and Offline wrapper items share one handler, which checks whether the item text
    /// contains "Online". The two Restart All items share another, which checks for "Running", so
    /// renaming these items changes their behaviour. The Run... submenu is refilled each time the
    /// menu opens.
    /// </summary>
    private void InitializeContextMenus()
    {
      _serviceContextMenu = new ContextMenu();
      _serviceContextMenu.Collapse += CloseServiceContextMenu;
      _serviceContextMenu.Popup += OpeningServiceContextMenu;

      _mnuStart = _serviceContextMenu.MenuItems.Add("Start", ContextServiceStart);
      _mnuStop = _serviceContextMenu.MenuItems.Add("Stop", ContextServiceStop);
      _mnuRestart = _serviceContextMenu.MenuItems.Add("Restart", ContextServiceRestart);
      _mnuOpenFolder = _serviceContextMenu.MenuItems.Add("Open Folder", ContextServiceOpenFolder);

      _serviceContextMenu.MenuItems.Add("-");
      _mnuRun = _serviceContextMenu.MenuItems.Add("Run...");

      _serviceContextMenu.MenuItems.Add("-");
      _mnuUtilities = _serviceContextMenu.MenuItems.Add("Utilities");
      _mnuUtilities.MenuItems.Add("jdbutil", ContextJdbUtil);
      _mnuUtilities.MenuItems.Add("jadload", ContextJadLoad);
      _mnuUtilities.MenuItems.Add("Logical Certifier (SingleUser)", ContextLogicalCertify);
      _mnuUtilities.MenuItems.Add("-");
      _mnuUtilities.MenuItems.Add("Update Wrappers - Online", ContextUpdateWrappers);
      _mnuUtilities.MenuItems.Add("Update Wrappers - Offline", ContextUpdateWrappers);

      _serviceContextMenu.MenuItems.Add("-");
      _mnuAdvanced = _serviceContextMenu.MenuItems.Add("Advanced");
      _mnuDeleteService = _mnuAdvanced.MenuItems.Add("Delete Service", ContextServiceDelete);

      _serviceContextMenu.MenuItems.Add("-");
      _mnuAllSystems = _serviceContextMenu.MenuItems.Add("All Systems");
      _mnuAllSystems.MenuItems.Add("Start All Services", ContextServiceStartServicesAll);
      _mnuAllSystems.MenuItems.Add("Stop All Services", ContextServiceStopServicesAll);
      _mnuAllSystems.MenuItems.Add("Restart All Services", ContextServiceRestartServicesAll);
      _mnuAllSystems.MenuItems.Add("Restart All Running Services", ContextServiceRestartServicesAll);
      _mnuAllSystems.MenuItems.Add("-");
      _mnuAllSystems.MenuItems.Add("Update All Wrappers - Online", ContextUpdateWrappersAll);
      _mnuAllSystems.MenuItems.Add("Update All Wrappers - Offline", ContextUpdateWrappersAll);
    }

    /// <summary>
    /// A right-click selects the row under the pointer, keeping any existing selection, and shows
    /// the menu only over a data cell. Header clicks have a negative row index and return early.
    /// </summary>
    private void statusMultiServerFormDataGridView_MouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button != MouseButtons.Right)
        return;

      var hitTestInfo = statusMultiServerFormDataGridView.HitTest(e.X, e.Y);
      if (hitTestInfo.RowIndex < 0)
        return;

      statusMultiServerFormDataGridView.Rows[hitTestInfo.RowIndex].Selected = true;
      if (hitTestInfo.Type == DataGridViewHitTestType.Cell)
        _serviceContextMenu.Show(statusMultiServerFormDataGridView, e.Location);
    }

    /// <summary>
    /// Maps the first selected row to its bound entry by GUID. Returns null when nothing is
    /// selected or the GUID is not in the list.
    /// </summary>
    private ServiceDataGridViewEntry GetSelectedRow()
    {
      if (statusMultiServerFormDataGridView.SelectedRows.Count > 0)
      {
        var row = statusMultiServerFormDataGridView.SelectedRows[0];

        var guid = row.Cells["GUID"].Value as string;

        return listOfServices.FirstOrDefault(item => item.GUID.EqualsI(guid));
      }

      return null;
    }

    private void ContextJadLoad(object sender, EventArgs e)
    {
      if (statusMultiServerFormDataGridView.SelectedRows.Count <= 0)
        return;

      var path = GetSelectedRow()?.Path;
      if (path.IsNullOrEmpty() || !IoUtil.CheckExistsDirectory(path))
        return;

      // The deploy folder is preferred over system. Example: for base C:\J\S1 with a deploy
      // folder, this runs C:\J\S1\bin\jadload.exe with path="C:\J\S1\deploy"
      // ini="C:\J\S1\deploy\jade.ini". The system fallback is used without checking that it
      // exists.
      var binPath = path + "\\bin";
      var systemPath = path + "\\deploy";
      if (!IoUtil.CheckExistsDirectory(systemPath))
        systemPath = path + "\\system";

      var iniPath = systemPath + "\\jade.ini";

      if (!IoUtil.CheckExistsDirectory(binPath))
        return;

      var exePath = binPath + "\\jadload.exe";
      RunProcess(exePath,  "path=\"" + systemPath + "\" ini=\"" + iniPath + "\"");
    }

    /// <summary>
    /// Uses the same folder lookup as ContextJadLoad and runs jdbutil.exe with the same path and
    /// ini arguments.
    /// </summary>
    private void ContextJdbUtil(object sender, EventArgs e)
    {
      if (statusMultiServerFormDataGridView.SelectedRows.Count <= 0)
        return;

      var path = GetSelectedRow()?.Path;
      if (path.IsNullOrEmpty() || !IoUtil.CheckExistsDirectory(path))
        return;

      var binPath = path + "\\bin";
      var systemPath = path + "\\deploy";
      if (!IoUtil.CheckExistsDirectory(systemPath))
        systemPath = path + "\\system";

      var iniPath = systemPath + "\\jade.ini";

      if (!IoUtil.CheckExistsDirectory(binPath))
        return;

      var exePath = binPath + "\\jdbutil.exe";
      RunProcess(exePath,  "path=\"" + systemPath + "\" ini=\"" + iniPath + "\"");
    }

    /// <summary>
    /// Runs bin\LogicalCertifier.exe with no arguments, and returns without a message if the base
    /// folder or bin is missing.
    /// </summary>
    private void ContextLogicalCertify(object sender, EventArgs e)
    {
      if (statusMultiServerFormDataGridView.SelectedRows.Count <= 0)
        return;

      var path = GetSelectedRow()?.Path;
      if (path.IsNullOrEmpty() || !IoUtil.CheckExistsDirectory(path))
        return;

      var binPath = path + "\\bin";

      if (!IoUtil.CheckExistsDirectory(binPath))
        return;

      var exePath = binPath + "\\LogicalCertifier.exe";
      RunProcess(exePath);
    }

    /// <summary>
    /// The item text is an executable name that PopulateRunExes listed from the row's base folder,
    /// so the full path is rebuilt from that folder and the name.
    /// </summary>
    private void ContextRunExe(object sender, EventArgs e)
    {
      if (statusMultiServerFormDataGridView.SelectedRows.Count <= 0)
        return;

      var path = GetSelectedRow()?.Path;
      var exe = ((MenuItem) sender).Text;

      if (path.IsNullOrEmpty() || !IoUtil.CheckExistsDirectory(path))
      {
        BrasaTecMessageBox.Show("Path invalid or missing", "Error", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);
        return;
      }

      var exePath = IoUtil.GetChildPath(path, exe ?? "");

      RunProcess(exePath);
    }

    /// <summary>
    /// Starts the executable without waiting for it. Returns false after showing a message when the
    /// file is missing, when Process.Start returns null or when it throws; otherwise returns true.
    /// </summary>
    private bool RunProcess(string exePath, string arguments = null)
    {
      if (!IoUtil.CheckExistsFile(exePath))
      {
        BrasaTecMessageBox.Show("Executable Path invalid or missing", "Error", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);
        return false;
      }

      try
      {
        var process = string.IsNullOrEmpty(arguments) ? Process.Start(exePath) : Process.Start(exePath, arguments);

        if (process == null)
        {
          BrasaTecMessageBox.Show("Problem staring the process", "Error", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);
          return false;
        }

        // ReSharper disable once UnusedVariable
        var id = process.Id;
      }
      catch (Exception exception)
      {
        BrasaTecMessageBox.Show($"Exception staring the process\n{exception}", "Error", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);
        return false;
      }

      return true;
    }

    /// <summary>
    /// Acts only on an installed service, and the confirmation dialog defaults to No.
    /// </summary>
    private void ContextServiceDelete(object sender, EventArgs e)
    {
      if (statusMultiServerFormDataGridView.SelectedRows.Count <= 0)
        return;

      var serviceName = GetSelectedRow()?.ServiceName;
      if (!ServiceUtil.ServiceIsInstalled(serviceName))
        return;

      if (BrasaTecMessageBox.Show("Are you sure that you want to delete the service: " + serviceName,
            "Warning", BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.Exclamation, BrasaTecMessageBoxDefaultButton.Button2) == BrasaTecDialogResult.Yes)
      {
        ServiceUtil.UninstallService(serviceName);
      }
    }

    private void ContextServiceOpenFolder(object sender, EventArgs e)
    {
      if (statusMultiServerFormDataGridView.SelectedRows.Count <= 0)
        return;

      var path = GetSelectedRow()?.Path;

      if (!path.IsNullOrEmpty() && IoUtil.CheckExistsDirectory(path))
        try
        {
          Process.Start("explorer.exe", path);
        }
        catch (Exception ex)
        {
          BrasaTecMessageBox.Show($"An exception occurred: {ex}", "Error", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);
        }
    }

    private void ContextServiceRestart(object sender, EventArgs e)
    {
      DoServiceOperation(sender, "Restart");
    }

    private void ContextServiceStart(object sender, EventArgs e)
    {
      DoServiceOperation(sender, "Start");
    }

    private void ContextServiceStop(object sender, EventArgs e)
    {
      DoServiceOperation(sender, "Stop");
    }

    private void ContextServiceRestartServicesAll(object sender, EventArgs e)
    {
      DoAllServiceOperation(sender, "Restart");
    }

    private void ContextServiceStartServicesAll(object sender, EventArgs e)
    {
      DoAllServiceOperation(sender, "Start");
    }

    private void ContextServiceStopServicesAll(object sender, EventArgs e)
    {
      DoAllServiceOperation(sender, "Stop");
    }

    /// <summary>
    /// Needs both the base folder and its bin folder. The online item downloads first, then the
    /// source files are copied into bin and BrasaTecWrappers.exe is run twice: first with
    /// "--dontkill --batch", then with the bin folder in quotes. RunProcess does not wait, so the
    /// second start does not wait for the first to exit.
    /// </summary>
    private void ContextUpdateWrappers(object sender, EventArgs e)
    {
      if (statusMultiServerFormDataGridView.SelectedRows.Count <= 0)
        return;

      var path = GetSelectedRow()?.Path;
      if (!IoUtil.CheckExistsDirectory(path))
        return;

      var pathDestination = JadeServerIO.GetJadeServerBinPathFromBase(path);

      if (!IoUtil.CheckExistsDirectory(pathDestination))
        return;

      var online = ((MenuItem) sender).Text.ContainsI("Online");

      if (online)
        DownloadBrasaTecWrapper();

      // Offline mode, or an online attempt that did not succeed, points all three source paths at
      // the folder of the newest installed wrapper. If no installed service has one, the exe path
      // is empty, and CopyDownloadBrasaTecWrapper skips it because of its Length check.
      if (!online || !_downloadedBrasaTecWrapperFiles)
      {
        var newestWrapper = GetNewestBrasaTecWrappers();

        _downloadedBrasaTecWrappersExePath = newestWrapper;
        _downloadedBrasaTecWrappers7ZPath =
          IoUtil.GetChildPath(IoUtil.GetParentDirectory(_downloadedBrasaTecWrappersExePath), "BrasaTecWrappers.7z");
        _downloadedBrasaTecWrappersSigPath =
          IoUtil.GetChildPath(IoUtil.GetParentDirectory(_downloadedBrasaTecWrappersExePath), "BrasaTecWrappers.sig");
      }

      CopyDownloadBrasaTecWrapper(pathDestination);

      var brasatecWrappersExe = JadeServerIO.GetJadeServerBinChildPathFromBase(path, "BrasaTecWrappers.exe");

      if (IoUtil.CheckExistsFile(brasatecWrappersExe))
      {
        RunProcess(brasatecWrappersExe, "--dontkill --batch");
        RunProcess(brasatecWrappersExe, "\"" + pathDestination + "\"");
      }
    }

    /// <summary>
    /// Resolves the three source paths the same way as ContextUpdateWrappers, online or offline,
    /// without needing a selected row.
    /// </summary>
    private void ContextUpdateWrappersAll(object sender, EventArgs e)
    {
      var item = (MenuItem) sender;
      var online = item.Text.ContainsI("Online");

      if (online)
        DownloadBrasaTecWrapper();

      if (!online || !_downloadedBrasaTecWrapperFiles)
      {
        var newestWrapper = GetNewestBrasaTecWrappers();

        _downloadedBrasaTecWrappersExePath = newestWrapper;
        _downloadedBrasaTecWrappers7ZPath =
          IoUtil.GetChildPath(IoUtil.GetParentDirectory(_downloadedBrasaTecWrappersExePath), "BrasaTecWrappers.7z");
        _downloadedBrasaTecWrappersSigPath =
          IoUtil.GetChildPath(IoUtil.GetParentDirectory(_downloadedBrasaTecWrappersExePath), "BrasaTecWrappers.sig");
      }
    }

    private void CloseServiceContextMenu(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Enables the menu items from the selected row's live state each time the menu opens.
    /// folderExists needs the base folder, bin and bin\jadserv.exe; without them an installed
    /// service can only be deleted. Start needs Stopped and a start mode other than Disabled,
    /// Delete needs Stopped, and Stop and Restart need Running. In other states Stop stays on
    /// unless the service is StopPending, so StartPending allows Stop but not Restart.
    /// </summary>
    private void OpeningServiceContextMenu(object sender, EventArgs e)
    {
      if (statusMultiServerFormDataGridView.SelectedRows.Count > 0)
      {
        var selectedRow = GetSelectedRow();
        var path = selectedRow?.Path;
        var serviceName = selectedRow?.ServiceName;

        var folderExists = IoUtil.CheckExistsDirectory(path) && IoUtil.CheckExistsDirectory(path + "\\bin") &&
                           IoUtil.CheckExistsFile(path + "\\bin\\jadserv.exe");

        _mnuOpenFolder.Enabled = folderExists;

        if (ServiceUtil.ServiceIsInstalled(serviceName))
        {
          _mnuStart.Text = "Start " + serviceName;
          _mnuStop.Text = "Stop " + serviceName;
          _mnuRestart.Text = "Restart " + serviceName;
          _mnuDeleteService.Text = "Delete " + serviceName;

          if (!folderExists)
          {
            _mnuDeleteService.Enabled = true;
            _mnuStart.Enabled = false;
            _mnuStop.Enabled = false;
            _mnuRestart.Enabled = false;
            _mnuRun.Enabled = false;
            _mnuUtilities.Enabled = false;
            return;
          }

          _mnuUtilities.Enabled = true;
          _mnuRun.Enabled = true;

          PopulateRunExes(path);

          var sc = ServiceUtil.GetService(serviceName);
          var scStart = ServiceUtil.GetServiceStartX(serviceName);

          _mnuStart.Enabled = ((sc.Status == ServiceControllerStatus.Stopped) && (scStart != ServiceStartModeX.Disabled));
          _mnuDeleteService.Enabled = (sc.Status == ServiceControllerStatus.Stopped);

          if (sc.Status == ServiceControllerStatus.Running)
          {
            _mnuStop.Enabled = true;
            _mnuRestart.Enabled = true;
          }
          else
          {
            _mnuStop.Enabled = (sc.Status != ServiceControllerStatus.Stopped) &&
                               (sc.Status != ServiceControllerStatus.StopPending);
            _mnuRestart.Enabled = false;
          }
        }
        else
        {
          // For a row that is not an installed service, the four service items are disabled and
          // their texts reset; Open Folder still follows folderExists.
          _mnuDeleteService.Enabled = false;
          _mnuStart.Enabled = false;
          _mnuStop.Enabled = false;
          _mnuRestart.Enabled = false;

          _mnuStart.Text = "Start";
          _mnuStop.Text = "Stop";
          _mnuRestart.Text = "Restart";
          _mnuDeleteService.Text = "Delete Service";
        }
      }
      else
      {
        _mnuDeleteService.Enabled = false;
        _mnuStart.Enabled = false;
        _mnuStop.Enabled = false;
        _mnuRestart.Enabled = false;
      }
    }

    /// <summary>
    /// Lists only .exe files directly in the base folder, not in bin; any error leaves the submenu
    /// empty.
    /// </summary>
    private void PopulateRunExes(string path)
    {
      _mnuRun.MenuItems.Clear();

      try
      {
        var d = new DirectoryInfo(path);
        var files = d.GetFiles("*.exe");

        foreach (var t in files)
        {
          var name = t.Name;
          _mnuRun.MenuItems.Add(name, ContextRunExe);
        }
      }
      catch
      {
        // ignored
      }
    }
    #endregion
    #region Start Stop Restart
    /// <summary>
    /// Applies Start, Stop or Restart to every installed service whose folder has bin\jadserv.exe.
    /// It asks for confirmation first, then shows a second warning with the total thin clients if
    /// any running service has them; running services with 3 and 2 clients warn about 5. Restart
    /// stops each service and queues its name for RestartServiceTimerOnTick to start. A 200 ms
    /// pause separates services, and the finally block reloads the grid even when the user cancels.
    /// </summary>
    private void DoAllServiceOperation(object sender, string operation)
    {
      if (statusMultiServerFormDataGridView.RowCount <= 0)
        return;

      try
      {
        var item = (MenuItem) sender;
        var runningOnly = item.Text.ContainsI("Running");

        var opStart = operation.EqualsI("Start");
        var opStop = operation.EqualsI("Stop");
        var opRestart = operation.EqualsI("Restart");

        if (BrasaTecMessageBox.Show(
              "Are you sure that you want to " + operation + " all the" + (runningOnly ? " Running" : "") + " Services?",
              "Confirmation", BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.Question, BrasaTecMessageBoxDefaultButton.Button2) != BrasaTecDialogResult.Yes)
          return;

        // Check if numbers of active client connections is >0 and give a warning
        var nbrClients = 0;
        foreach (var current in listOfServices)
        {
          var serviceName = current.ServiceName;

          if (!ServiceUtil.ServiceIsInstalled(serviceName) || ServiceUtil.GetServiceStatus(serviceName) != ServiceControllerStatus.Running )
            continue;

          // A ThinClients value that is not a number counts as 0.
          int.TryParse(current.ThinClients,out var thinClients);
          if (thinClients > 0)
          {
            nbrClients += thinClients;
          }
        }
        if (nbrClients > 0 && BrasaTecMessageBox.Show(string.Format("There are {0} clients connected are you sure that you want to continue?", nbrClients), "Clients Connected",
            BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.Exclamation, BrasaTecMessageBoxDefaultButton.Button2) != BrasaTecDialogResult.Yes)
        {
          return;
        }

        foreach (var current in listOfServices)
        {
          var serviceName = current.ServiceName;

          if (!ServiceUtil.ServiceIsInstalled(serviceName))
            continue;

          var pathServices = current.Path;

          var folderExists = IoUtil.CheckExistsDirectory(pathServices) && IoUtil.CheckExistsDirectory(pathServices + "\\bin") && IoUtil.CheckExistsFile(pathServices + "\\bin\\jadserv.exe");

          if (!folderExists)
            continue;

          if (opStart && !ServiceUtil.StartService(serviceName, out _))
            BrasaTecMessageBox.Show("The service " + operation + " failed for service " + serviceName, "Service Error", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);

          if (opRestart)
          {
            // "Restart All Running Services" skips services that are not running.
            if (runningOnly && (ServiceUtil.GetServiceStatus(serviceName) != ServiceControllerStatus.Running))
              continue;

            _serviceNameRestart.Add(serviceName);
          }

          if ((opStop || opRestart) && !ServiceUtil.StopService(serviceName, out _))
            BrasaTecMessageBox.Show("The service " + operation + " failed for service " + serviceName, "Service Error", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);

          Thread.Sleep(200);
        }
      }
      finally
      {
        ReloadAll();
      }
    }

    /// <summary>
    /// Follows the same steps for the selected service, and shows a refusal message for a disabled
    /// service. Restart queues the name only if the stop succeeded or the service already reports
    /// Stopped. The finally block reloads the grid on every exit, including the early returns.
    /// </summary>
    private void DoServiceOperation(object sender, string operation)
    {
      if (statusMultiServerFormDataGridView.RowCount <= 0)
        return;

      if (statusMultiServerFormDataGridView.SelectedRows.Count <= 0)
        return;

      try
      {
        var opStart = operation.EqualsI("Start");
        var opStop = operation.EqualsI("Stop");
        var opRestart = operation.EqualsI("Restart");

        var selectedRow = GetSelectedRow();
        var serviceName = selectedRow?.ServiceName;

        if (!ServiceUtil.ServiceIsInstalled(serviceName))
          return;

        if (ServiceUtil.GetServiceStartX(serviceName) == ServiceStartModeX.Disabled)
        {
          BrasaTecMessageBox.Show("The service " + serviceName + " is disabled. Unable to " + operation + ".", "Service Disabled",
                        BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.Exclamation, BrasaTecMessageBoxDefaultButton.Button1);

          return;
        }

        if (BrasaTecMessageBox.Show("Are you sure that you want to " + operation + " the service " + serviceName + "?",
              "Confirmation", BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.Question, BrasaTecMessageBoxDefaultButton.Button2) != BrasaTecDialogResult.Yes)
          return;

        var path = selectedRow?.Path;
        if (!IoUtil.CheckExistsDirectory(path) || !IoUtil.CheckExistsDirectory(path + "\\bin") || !IoUtil.CheckExistsFile(path + "\\bin\\jadserv.exe"))
          return;

        // Check if active client connections is >0 and give a warning
        int.TryParse(selectedRow?.ThinClients,out var thinClients);
        if (thinClients > 0 && BrasaTecMessageBox.Show(string.Format("There are {0} clients connected are you sure that you want to continue?", thinClients), "Clients Connected",
            BrasaTecMessageBoxButtons.YesNo, BrasaTecMessageBoxIcon.Exclamation, BrasaTecMessageBoxDefaultButton.Button2) != BrasaTecDialogResult.Yes)
        {
          return;
        }

        if (opStart && !ServiceUtil.StartService(serviceName, out var message0))
          BrasaTecMessageBox.Show("The service " + operation + " failed for service " + serviceName, "Service Error",
            BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);

        var stopSuccess = false;

        if (opStop || opRestart)
        {
          stopSuccess = ServiceUtil.StopService(serviceName, out var message1);
          if(!stopSuccess)
            BrasaTecMessageBox.Show("The service " + operation + " failed for service " + serviceName, "Service Error", BrasaTecMessageBoxButtons.OK, BrasaTecMessageBoxIcon.None, BrasaTecMessageBoxDefaultButton.Button1);
        }

        if (opRestart)
        {
          if((stopSuccess || ServiceUtil.GetServiceStatus(serviceName) == ServiceControllerStatus.Stopped))
            _serviceNameRestart.Add(serviceName);
        }

        Thread.Sleep(200);
      }
      finally
      {
        ReloadAll();
      }
    }

    /// <summary>
    /// Works from a copy so names can be removed while iterating. Uninstalled names are dropped;
    /// stopped services are dropped and started; any other state, such as StopPending, stays queued
    /// for the next tick. A service that takes 3 s to stop is started about three or four ticks
    /// later, and the grid reloads on every tick while the queue is not empty.
    /// </summary>
    private void RestartServiceTimerOnTick(object sender, EventArgs e)
    {
      if (_serviceNameRestart.Count <= 0) 
        return;

      try
      {
        var copy = new string[_serviceNameRestart.Count];
        _serviceNameRestart.CopyTo(copy);
        foreach (var service in copy)
        {
          if (!ServiceUtil.ServiceIsInstalled(service))
          {
            if(_serviceNameRestart.Contains(service, StringComparer.InvariantCultureIgnoreCase))
              _serviceNameRestart.Remove(service);
          }
          else if (ServiceUtil.GetServiceStatus(service) == ServiceControllerStatus.Stopped)
          {
            if(_serviceNameRestart.Contains(service, StringComparer.InvariantCultureIgnoreCase))
              _serviceNameRestart.Remove(service);

            // ReSharper disable once UnusedVariable
            ServiceUtil.StartService(service, out var message);
          }
        }
      }
      finally
      {
        ReloadAll();
      }
    }
    #endregion
    #region "BrasaTecWrappers"
    /// <summary>
    /// Set when a download run ends with exit code 0. Once true, DownloadBrasaTecWrapper skips
    /// downloading and reuses the files next to the assembly.
    /// </summary>
    private bool _downloadedBrasaTecWrapperFiles;
    /// <summary>
    /// Source paths that CopyDownloadBrasaTecWrapper copies from. They start next to the assembly
    /// and are pointed at the newest installed copy in offline mode.
    /// </summary>
    private string _downloadedBrasaTecWrappers7ZPath = IoUtil.GetChildPath(IoUtil.AssemblyDirectory, "BrasaTecWrappers.7z");
    private string _downloadedBrasaTecWrappersExePath = IoUtil.GetChildPath(IoUtil.AssemblyDirectory, "BrasaTecWrappers.exe");
    private string _downloadedBrasaTecWrappersSigPath = IoUtil.GetChildPath(IoUtil.AssemblyDirectory, "BrasaTecWrappers.sig");

    private void InitializeJadeVersionBackgroundWorker()
    {
      jadeVersionBackgroundWorker.DoWork += jadeVersionBackgroundWorker_DoWork;
    }

    /// <summary>
    /// Starts a version read unless one is already running; a request made while the worker is busy
    /// is dropped, not queued.
    /// </summary>
    private void UpdateJadeVersionInfo()
    {
      if (!jadeVersionBackgroundWorker.IsBusy)
      {
        jadeVersionBackgroundWorker.RunWorkerAsync();
      }
    }

    /// <summary>
    /// Runs on the worker thread; the grid is invalidated so the updated version values are
    /// repainted.
    /// </summary>
    private void jadeVersionBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
      GetJadeFileInfo();
      try
      {
        statusMultiServerFormDataGridView?.Invalidate();
      }
      catch (Exception exception)
      {
        Console.WriteLine(exception);
      }
    }

    private void GetJadeFileInfo()
    {
      try
      {
        var copy = new List<ServiceDataGridViewEntry>();

        // Create a copy of services list so properties can be updated
        copy.AddRange(listOfServices);

        foreach (var current in copy)
          try
          {
            var exePath = current.Path;

            var getJadeExeVersion = GetJadeExeVersion(exePath);

            var foundServiceDgveExe = listOfServices.FirstOrDefault(item => item.GUID.EqualsI(current.GUID));

            if (!string.IsNullOrEmpty(getJadeExeVersion) && !getJadeExeVersion.EqualsI("0.0.00.000") &&
                foundServiceDgveExe != null)
              foundServiceDgveExe.JADEVersion = getJadeExeVersion;

            // The task is waited on straight away, so entries are read one after another.
            var task = Task.Factory.StartNew(() => GetJadeVersion(exePath));

            task.Wait();

            var getJadeVersionResult = task.Result;

            if (!string.IsNullOrEmpty(getJadeExeVersion) && !getJadeExeVersion.EqualsI("0.0.00.000") &&
                foundServiceDgveExe != null)
              foundServiceDgveExe.JADEVersion = getJadeVersionResult;
          }
          catch
          {
            // ignored
          }
      }
      catch
      {
        // ignored
      }
    }

    private string GetJadeExeVersion(string basePath)
    {
      if (!IoUtil.CheckExistsDirectory(basePath))
        return "";

      var binPath = JadeServerIO.GetJadeServerBinPathFromBase(basePath);

      if (!IoUtil.CheckExistsDirectory(binPath))
        return "";

      var exe = Path.Combine(binPath, "jade.exe");
      try
      {
        if (!File.Exists(exe))
          return "0.0.00.000";

        var verInfo = FileVersionInfo.GetVersionInfo(exe);
        return $"{verInfo.FileMajorPart}.{verInfo.FileMinorPart}.{$"{verInfo.FileBuildPart}".PadLeft(2, '0')}.{$"{verInfo.FilePrivatePart}".PadLeft(3, '0')}";
      }
      catch
      {
        // ignored
      }

      return "";
    }

    /// <summary>
    /// Applies the same folder checks as GetJadeExeVersion, then takes the version from
    /// IoUtil.GetJadeVersion on the bin folder.
    /// </summary>
    private string GetJadeVersion(string basePath)
    {
      if (!IoUtil.CheckExistsDirectory(basePath))
        return "";

      var binPath = JadeServerIO.GetJadeServerBinPathFromBase(basePath);

      if (!IoUtil.CheckExistsDirectory(binPath))
        return "";

      return IoUtil.GetJadeVersion(binPath);
    }

    /// <summary>
    /// Copies each of the three files into folder under its own name, overwriting any existing
    /// copy. A source that is empty, missing or the same as its destination is skipped; offline,
    /// that happens when the newest wrapper already sits in this folder's bin. Copy errors are not
    /// reported here.
    /// </summary>
    private void CopyDownloadBrasaTecWrapper(string folder)
    {
      if (_downloadedBrasaTecWrappersExePath.Length > 0 && IoUtil.CheckExistsFile(_downloadedBrasaTecWrappersExePath))
      {
        var path = IoUtil.GetChildPath(folder, Path.GetFileName(_downloadedBrasaTecWrappersExePath));
        if (!_downloadedBrasaTecWrappersExePath.EqualsI(path))
          IoUtil.CopyFile(_downloadedBrasaTecWrappersExePath, path, true, out _);
      }

      if (_downloadedBrasaTecWrappers7ZPath.Length > 0 && IoUtil.CheckExistsFile(_downloadedBrasaTecWrappers7ZPath))
      {
        var path = IoUtil.GetChildPath(folder, Path.GetFileName(_downloadedBrasaTecWrappers7ZPath));
        if (!_downloadedBrasaTecWrappers7ZPath.EqualsI(path))
          IoUtil.CopyFile(_downloadedBrasaTecWrappers7ZPath, path, true, out _);
      }

      if (_downloadedBrasaTecWrappersSigPath.Length > 0 && IoUtil.CheckExistsFile(_downloadedBrasaTecWrappersSigPath))
      {
        var path = IoUtil.GetChildPath(folder, Path.GetFileName(_downloadedBrasaTecWrappersSigPath));
        if (!_downloadedBrasaTecWrappersSigPath.EqualsI(path))
          IoUtil.CopyFile(_downloadedBrasaTecWrappersSigPath, path, true, out _);
      }
    }

    /// <summary>
    /// Points the sources back at the assembly folder and stops there if an earlier run succeeded.
    /// Otherwise the old copies are deleted first, so a failed download cannot leave an older file
    /// in place. Then the signature and the executable are fetched, and a failed download deletes
    /// its target file.
    /// </summary>
    private void DownloadBrasaTecWrapper()
    {
      _downloadedBrasaTecWrappers7ZPath = IoUtil.GetChildPath(IoUtil.AssemblyDirectory, "BrasaTecWrappers.7z");
      _downloadedBrasaTecWrappersExePath = IoUtil.GetChildPath(IoUtil.AssemblyDirectory, "BrasaTecWrappers.exe");
      _downloadedBrasaTecWrappersSigPath = IoUtil.GetChildPath(IoUtil.AssemblyDirectory, "BrasaTecWrappers.sig");

      if (_downloadedBrasaTecWrapperFiles)
        return;

      if (IoUtil.CheckExistsFile(_downloadedBrasaTecWrappers7ZPath))
        IoUtil.DeleteFile(_downloadedBrasaTecWrappers7ZPath);

      if (IoUtil.CheckExistsFile(_downloadedBrasaTecWrappersExePath))
        IoUtil.DeleteFile(_downloadedBrasaTecWrappersExePath);

      if (IoUtil.CheckExistsFile(_downloadedBrasaTecWrappersSigPath))
        IoUtil.DeleteFile(_downloadedBrasaTecWrappersSigPath);

      var downloadBrasaTecWrapperSigFile = new Downloader(false);

      if (!downloadBrasaTecWrapperSigFile.DownloadFile(BrasaTecWrappersConstants.BrasaTecWrapperArchiveSignatureUrl, _downloadedBrasaTecWrappersSigPath))
        IoUtil.DeleteFile(_downloadedBrasaTecWrappersSigPath);

      var downloadBrasaTecWrapperExeFile = new Downloader(true);

      if (!downloadBrasaTecWrapperExeFile.DownloadFile(BrasaTecWrappersConstants.BrasaTecWrapperNameUrl, _downloadedBrasaTecWrappersExePath))
        IoUtil.DeleteFile(_downloadedBrasaTecWrappersExePath);

      // The downloaded executable is kept only if the signature file verifies it under one of
      // three schemes, tried in order Ed448, RSA-SHA256, then RSA-SHA1. If all three fail the
      // executable is deleted, the existence check below returns early, and
      // _downloadedBrasaTecWrapperFiles stays false.
      if (!this._downloadedBrasaTecWrappersExePath.VerifyUpdateEd448(this._downloadedBrasaTecWrappersSigPath) &&
          !this._downloadedBrasaTecWrappersExePath.VerifyUpdateRsaSha256(this._downloadedBrasaTecWrappersSigPath) &&
          !this._downloadedBrasaTecWrappersExePath.VerifyUpdateRsaSha1(this._downloadedBrasaTecWrappersSigPath))
        IoUtil.DeleteFile(_downloadedBrasaTecWrappersExePath);

      if (!IoUtil.CheckExistsFile(_downloadedBrasaTecWrappersExePath)) 
        return;

      // The verified executable is run with --fetchonly and waited on, which blocks the calling
      // thread until it exits.
      var proc = Process.Start(_downloadedBrasaTecWrappersExePath, "--dontkill --batch --fetchonly");
      proc?.WaitForExit();

      // A null process or any non-zero exit code leaves the flag false. Callers then fall back to
      // the newest BrasaTecWrappers.exe already present in an installed service's bin folder.
      _downloadedBrasaTecWrapperFiles = proc?.ExitCode == 0;
    }

    private string GetNewestBrasaTecWrappers()
    {
      var exePath = "";
      FileVersionInfo verInfo = null;

      // Returns an empty string when the grid has no rows or no installed service has
      // bin\BrasaTecWrappers.exe. Among those found, the highest file version wins.
      if (statusMultiServerFormDataGridView.RowCount <= 0) return exePath;

      foreach (var current in listOfServices)
      {
        if (ServiceUtil.ServiceIsInstalled(current.ServiceName))
        {
          var path = current.Path;

          if (IoUtil.CheckExistsDirectory(path))
          {
            var pathBin = path + "\\bin";

            if (IoUtil.CheckExistsDirectory(pathBin))
            {
              var newset = pathBin + "\\BrasaTecWrappers.exe";

              if (IoUtil.CheckExistsFile(newset))
              {
                var verInfoCheck = IoUtil.GetExeVersion(newset);

                if (verInfo == null || verInfoCheck.NewerThan(verInfo))
                {
                  exePath = newset;
                  verInfo = verInfoCheck;
                }
              }
            }
          }
        }
      }

      return exePath;
    }
    #endregion
  }
}
