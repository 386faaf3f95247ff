/*
 * Wraps a JomLoader so .NET callers can set loader options, run a load on a background task, wait
 * for it to end and receive its callbacks as events. The constructor points each JomLoader
 * callback at a virtual Raise method. Each Raise method packs the callback's arguments into a
 * nested EventArgs class, invokes the matching event and returns an integer to the loader; for the
 * message box, delete confirmation and schema failure callbacks, that integer comes from what
 * handlers wrote into the args. Option properties hold no state here: each get and set goes
 * straight to the JomLoader by option id. Callers set options and call Start, which resets the
 * exit state, launches JomLoaderStart on a task and waits; Start's LoadComplete handler and the
 * end of JomLoaderStart both set the exit event that Wait blocks on. Dispose cancels the token,
 * gives a running task up to about five seconds and disposes the JomLoader.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Internals;

namespace SelroVel.Joob.Management.Tools
{
    /// <remarks />
    public class JoobLoader: IDisposable
    {
        /// <remarks />
        [SecuritySafeCritical]
        readonly JomLoader _jomLoader;

        /// <remarks />
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly ManualResetEvent _loaderExitEvent = new ManualResetEvent(false);

        /// <remarks />
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        bool _loaderExitHasErrors;

        /// <remarks />
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _loaderExitCode;

        /// <remarks />
        Task _task;

        /// <remarks />
        CancellationTokenSource _cancelToken;

        /// <remarks />
        bool _disposed;

        /// <remarks />
        [SecuritySafeCritical]
        public JoobLoader()
        {
            // Every JomLoader callback is bound to a Raise method of this instance, so the
            // loader's notifications surface as this class's events. Because the Raise methods are
            // virtual, a derived class that overrides one changes both what subscribers see and
            // the integer handed back to the loader. ErrorMessage, ErrorMessageNumber and
            // ErrorMessageOption all end in the single ErrorMessage event, and the three progress
            // UI callbacks all end in UpdateProgress.
            _jomLoader = new JomLoader {
                DeleteIfAbsentConfirmation = RaiseDeleteIfAbsentConfirmationEvent,
                DisplayCompilerError = RaiseDisplayCompilerErrorEvent,
                DisplayHelp = RaiseDisplayHelpEvent,
                DisplayJcfComplete = RaiseDisplayJcfCompleteEvent,
                DisplayJcfMessage = RaiseStatusJcfMessageEvent,
                DisplayLoadComplete = RaiseDisplayLoadCompleteEvent,
                DisplayMessage = RaiseStatusMessageEvent,
                DisplayMethodInError = RaiseMethodInErrorEvent,
                DisplayProcessBlockingReorg = RaiseProcessBlockingReorgEvent,
                DisplayReorgComplete = RaiseDisplayReorganizationCompleteEvent,
                DisplaySchemaNeedsReorg = RaiseSchemaNeedsReorganizationEvent,
                ErrorMessage = RaiseErrorMessageEvent,
                ErrorMessageNumber = RaiseErrorMessageByNumberEvent,
                ErrorMessageOption = RaiseErrorMessageBadOptionEvent,
                LoadSchemaFileFailed = RaiseLoadSchemaFileFailedEvent,
                MessageBox = RaiseMessageBoxEvent,
                UpdateProgressPercentage = RaiseUpdatePercentageEvent,
                CreateProgressUi = RaiseCreateUpdateProgressEvent,
                SetProgressUi = RaiseUpdateProgressEvent,
                DestroyProgressUi = RaiseDestroyUpdateProgressEvent
            };
        }

        /// <remarks />
        public event EventHandler<EventArgs> DisplayHelp;

        /// <remarks />
        public event EventHandler<StatusMessageEventArgs> StatusMessage;

        /// <remarks />
        public event EventHandler<StatusJcfMessageEventArgs> StatusJcfMessage;

        /// <remarks />
        public event EventHandler<ErrorMessageEventArgs> ErrorMessage;

        /// <remarks />
        public event EventHandler<MethodInErrorEventArgs> MethodInError;

        /// <remarks />
        public event EventHandler<SchemaNeedsReorganizationEventArgs> SchemaNeedsReorganization;

        /// <remarks />
        public event EventHandler<ProcessBlockingReorganizationEventArgs> ProcessBlockingReorganization;

        /// <remarks />
        public event EventHandler<UpdatePercentageEventArgs> UpdatePercentage;

        /// <remarks />
        public event EventHandler<UpdateProgressEventArgs> UpdateProgress;

        /// <remarks />
        public event EventHandler<MessageBoxEventArgs> MessageBox;

        /// <remarks />
        public event EventHandler<DeleteIfAbsentEventArgs> DeleteIfAbsentConfirmation;

        /// <remarks />
        public event EventHandler<SchemaFileFailureEventArgs> LoadSchemaFileFailed;

        /// <remarks />
        public event EventHandler<SchemaFileFailureEventArgs> DisplayCompilerError;

        /// <remarks />
        public event EventHandler<OperationCompleteEventArgs> ReorganizationComplete;

        /// <remarks />
        public event EventHandler<OperationCompleteEventArgs> JcfComplete;

        /// <remarks />
        public event EventHandler<OperationCompleteEventArgs> LoadComplete;

        #region JOOB Command Line Options

        /// <remarks />
        public bool OptionHelp {
            // Like every option below, the value is not cached in this class: the getter asks the
            // JomLoader for the boolean stored under this option id and the setter writes it
            // there, so reads always reflect what the JomLoader currently holds.
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionHelp); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionHelp, value); }
        }

        /// <remarks />
        public string OptionConfigFile {
            // String options use GetStringArgument and SetStringArgument in the same way; this
            // class passes null or empty values through without checking them.
            [SecuritySafeCritical] get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionConfigFile); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionConfigFile, value); }
        }

        /// <remarks />
        public string OptionServerType {
            [SecuritySafeCritical] get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionServerType); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionServerType, value); }
        }

        /// <remarks />
        public string OptionDataSource {
            [SecuritySafeCritical] get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDataSource); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDataSource, value); }
        }

        /// <remarks />
        public string OptionScmFile {
            [SecuritySafeCritical] get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionScmFile); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionScmFile, value); }
        }

        /// <remarks />
        public string OptionDdbFile {
            [SecuritySafeCritical] get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDdbFile); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDdbFile, value); }
        }

        /// <remarks />
        public string OptionJcfFile {
            [SecuritySafeCritical] get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionJcfFile); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionJcfFile, value); }
        }

        /// <remarks />
        public bool OptionDisplayTimes {
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDisplayTimes); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDisplayTimes, value); }
        }

        /// <remarks />
        public bool OptionNoReorgRecovery {
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionNoReorgRecovery); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionNoReorgRecovery, value); }
        }

        /// <remarks />
        public bool OptionFastBuildBTreeCollections {
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionFastBuildBTreeCollections); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionFastBuildBTreeCollections, value); }
        }

        /// <remarks />
        internal string OptionPreMutateSentinalFileName {
            // Internal, so only code in the same assembly can read or set this file name.
            [SecuritySafeCritical] get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionPreMutateSentinalFileName); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionPreMutateSentinalFileName, value); }
        }

        /// <remarks />
        public bool OptionDontSaveSources {
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDontSaveSources); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDontSaveSources, value); }
        }

        /// <remarks />
        public enum ProductionMode {
            /// <remarks />
            NoChange = 0,
            /// <remarks />
            Enabled = 1,
            /// <remarks />
            Disabled = 2
        }

        /// <remarks />
        public ProductionMode OptionProductionMode {
            // The stored integer is cast straight to the enum with no range check, so an integer
            // other than 0, 1 or 2 reads back as an unnamed ProductionMode value rather than
            // raising an error; the setter writes the enum's numeric value, e.g. Disabled is
            // written as 2.
            [SecuritySafeCritical] get { return (ProductionMode)_jomLoader.GetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionProductionMode); }
            [SecuritySafeCritical] set { _jomLoader.SetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionProductionMode, (int)value); }
        }

        /// <remarks />
        public enum DeleteIfAbsent {
            /// <remarks />
            Confirm = 67,
            /// <remarks />
            Always = 65,
            /// <remarks />
            Never = 78
        }

        /// <remarks />
        public DeleteIfAbsent OptionDeleteIfAbsent {
            // The DeleteIfAbsent members carry the explicit numbers 67, 65 and 78, and those are
            // the integers written to and read from the JomLoader; setting Confirm writes 67. An
            // integer that is not among them reads back as an unnamed enum value.
            [SecuritySafeCritical] get { return (DeleteIfAbsent)_jomLoader.GetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDeleteIfAbsent); }
            [SecuritySafeCritical] set { _jomLoader.SetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDeleteIfAbsent, (int)value); }
        }

        /// <remarks />
        public DeleteIfAbsent OptionDeleteMethodsIfAbsent {
            // Shares the DeleteIfAbsent enum and its integer encoding with OptionDeleteIfAbsent
            // but is stored under its own option id, so the delete settings for elements, methods
            // and properties can differ.
            [SecuritySafeCritical] get { return (DeleteIfAbsent)_jomLoader.GetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDeleteMethodsIfAbsent); }
            [SecuritySafeCritical] set { _jomLoader.SetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDeleteMethodsIfAbsent, (int)value); }
        }

        /// <remarks />
        public DeleteIfAbsent OptionDeletePropertiesIfAbsent {
            // Third member of the same DeleteIfAbsent family, again under its own option id and
            // with the same unchecked cast on read.
            [SecuritySafeCritical] get { return (DeleteIfAbsent)_jomLoader.GetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDeletePropertiesIfAbsent); }
            [SecuritySafeCritical] set { _jomLoader.SetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDeletePropertiesIfAbsent, (int)value); }
        }

        /// <remarks />
        public bool OptionSuppressWarningDialogs {
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionSuppressWarningDialogs); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionSuppressWarningDialogs, value); }
        }

        /// <remarks />
        public bool OptionClearRestart {
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionClearRestart); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionClearRestart, value); }
        }

        /// <remarks />
        public string OptionTargetSchema {
            [SecuritySafeCritical] get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionTargetSchema); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionTargetSchema, value); }
        }

        /// <remarks />
        public string OptionSubschemaOf {
            [SecuritySafeCritical] get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionSubschemaOf); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionSubschemaOf, value); }
        }

        /// <remarks />
        public string OptionDeleteSchema {
            [SecuritySafeCritical] get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDeleteSchema); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDeleteSchema, value); }
        }

        /// <remarks />
        public bool OptionUnversionAllSchemas {
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionUnversionAllSchemas); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionUnversionAllSchemas, value); }
        }

        /// <remarks />
        public string OptionUnversionSchema {
            [SecuritySafeCritical] get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionUnversionSchema); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionUnversionSchema, value); }
        }

        /// <remarks />
        public enum LoadStyle {
            /// <remarks />
            CurrentVersion = 0,
            /// <remarks />
            LatestVersion = 1,
            /// <remarks />
            OnlyStructuralVersioning = 2
        }

        /// <remarks />
        public LoadStyle OptionLoadStyle {
            // LoadStyle is encoded by its enum values as 0, 1 or 2, with the same unchecked cast
            // on read.
            [SecuritySafeCritical] get { return (LoadStyle)_jomLoader.GetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionLoadStyle); }
            [SecuritySafeCritical] set { _jomLoader.SetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionLoadStyle, (int)value); }
        }

        /// <remarks />
        public bool OptionIgnoreEmptyMethods {
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionIgnoreEmptyMethods); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionIgnoreEmptyMethods, value); }
        }

        /// <remarks />
        public bool OptionCompileUnchangedMethods {
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionCompileUnchangedMethods); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionCompileUnchangedMethods, value); }
        }

        /// <remarks />
        public int OptionOverridePatchVersion {
            // A plain integer option with no enum, passed through unchanged in both directions.
            [SecuritySafeCritical] get { return _jomLoader.GetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionOverridePatchVersion); }
            [SecuritySafeCritical] set { _jomLoader.SetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionOverridePatchVersion, value); }
        }

        /// <remarks />
        public enum TrueFalseDefault
        {
            /// <remarks />
            Default = 0,
            /// <remarks />
            True = 1,
            /// <remarks />
            False = 2
        }

        /// <remarks />
        public TrueFalseDefault OptionReplayableReorg {
            // TrueFalseDefault is a three-state setting rather than a bool, encoded as 0 for
            // Default, 1 for True and 2 for False, so reading it needs all three cases handled.
            [SecuritySafeCritical] get { return (TrueFalseDefault)_jomLoader.GetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReplayableReorg); }
            [SecuritySafeCritical] set { _jomLoader.SetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReplayableReorg, (int)value); }
        }

        /// <remarks />
        public bool OptionSuppressReorg {
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionSuppressReorg); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionSuppressReorg, value); }
        }

        /// <remarks />
        public bool OptionShowProgress {
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionShowProgress); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionShowProgress, value); }
        }

        /// <remarks />
        public bool OptionWaitForReorg {
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionWaitForReorg); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionWaitForReorg, value); }
        }

        /// <remarks />
        public bool OptionReorgAllowUpdates {
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReorgAllowUpdates); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReorgAllowUpdates, value); }
        }

        /// <remarks />
        public bool OptionInitiateTransition {
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionInitiateTransition); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionInitiateTransition, value); }
        }

        /// <remarks />
        public string OptionDelta {
            [SecuritySafeCritical] get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDelta); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionDelta, value); }
        }

        /// <remarks />
        public bool OptionCreateDeltaIfMissing {
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionCreateDeltaIfMissing); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionCreateDeltaIfMissing, value); }
        }

        /// <remarks />
        public string OptionUserName {
            [SecuritySafeCritical] get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionUserName); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionUserName, value); }
        }

        /// <remarks />
        public bool IsMultiUser {
            // The setter is private, so outside callers can only read the multi-user flag held by
            // the JomLoader.
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionMultiUser); }
            [SecuritySafeCritical] private set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionMultiUser, value); }
        }

        /// <remarks />
        public bool IsBusy {
            // Read live from the JomLoader on each access; like IsMultiUser, its setter is
            // private.
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionIsBusy); }
            [SecuritySafeCritical] private set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionIsBusy, value); }
        }

        /// <remarks />
        public bool CompletedWithErrors {
            // Unlike the options, this comes from a field written by the LoadComplete handler that
            // Start subscribes. Start resets it to false, so it stays false for a run that ends
            // without a LoadComplete callback, such as one where JomLoaderStart catches an
            // exception.
            get { return _loaderExitHasErrors; }
        }

        /// <remarks />
        public int ExitCode {
            // Set only by Start's LoadComplete handler and reset to 0 at each Start; a run that
            // ends through the exception path in JomLoaderStart leaves it at 0. It holds the
            // current run's result once Wait has returned true.
            get { return _loaderExitCode; }
        }

        /// <remarks />
        protected string OptionReportDefnFile {
            // The getter is private and the setter protected, so a derived class can set this
            // report option but cannot read it back through the property; the same pairing holds
            // for every other protected option below that has a private getter.
            [SecuritySafeCritical] private get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReportDefnFile); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReportDefnFile, value); }
        }

        /// <remarks />
        protected string OptionReportViewFile {
            [SecuritySafeCritical] private get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReportViewFile); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReportViewFile, value); }
        }

        /// <remarks />
        protected string OptionReportUsersFile {
            [SecuritySafeCritical] private get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReportUsersFile); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReportUsersFile, value); }
        }

        /// <remarks />
        protected string OptionReportFoldersFile {
            [SecuritySafeCritical] private get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReportFoldersFile); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReportFoldersFile, value); }
        }

        /// <remarks />
        protected string OptionReportFormatsFile {
            [SecuritySafeCritical] private get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReportFormatsFile); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReportFormatsFile, value); }
        }

        /// <remarks />
        protected string OptionReportLoadAllFile {
            [SecuritySafeCritical] private get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReportLoadAllFile); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReportLoadAllFile, value); }
        }

        /// <remarks />
        protected bool OptionReportReplaceView {
            // Both accessors are protected here, so a derived class can read this value as well as
            // set it.
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReportReplaceView); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionReportReplaceView, value); }
        }

        /// <remarks />
        protected int OptionPerformRepair {
            // An integer passed through as-is with no enum, settable only from a derived class.
            [SecuritySafeCritical] private get { return _jomLoader.GetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionPerformRepair); }
            [SecuritySafeCritical] set { _jomLoader.SetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionPerformRepair, value); }
        }

        /// <remarks />
        protected string OptionSchema {
            [SecuritySafeCritical] private get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionSchema); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionSchema, value); }
        }

        /// <remarks />
        protected string OptionApp {
            [SecuritySafeCritical] private get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionApp); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionApp, value); }
        }

        /// <remarks />
        protected bool OptionAllowCircularPackages {
            // As with OptionReportReplaceView, a derived class can read this flag as well as set
            // it.
            [SecuritySafeCritical] get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionAllowCircularPackages); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionAllowCircularPackages, value); }
        }

        /// <remarks />
        protected bool OptionNoAudit {
            [SecuritySafeCritical] private get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionNoAudit); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionNoAudit, value); }
        }

        /// <remarks />
        protected bool OptionPreGenerateForms {
            [SecuritySafeCritical] private get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionPreGenerateForms); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionPreGenerateForms, value); }
        }

        /// <remarks />
        protected bool OptionExclusive {
            [SecuritySafeCritical] private get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionExclusive); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionExclusive, value); }
        }

        /// <remarks />
        protected string OptionInvocationIdentifier {
            [SecuritySafeCritical] private get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionInvocationIdentifier); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionInvocationIdentifier, value); }
        }

        /// <remarks />
        protected bool OptionIsJoob {
            [SecuritySafeCritical] private get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionIsJoob); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionIsJoob, value); }
        }

        /// <remarks />
        protected string OptionExecuteSchema {
            [SecuritySafeCritical] private get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionExecuteSchema); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionExecuteSchema, value); }
        }

        /// <remarks />
        protected string OptionExecuteClass {
            [SecuritySafeCritical] private get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionExecuteClass); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionExecuteClass, value); }
        }

        /// <remarks />
        protected string OptionExecuteMethod {
            [SecuritySafeCritical] private get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionExecuteMethod); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionExecuteMethod, value); }
        }

        /// <remarks />
        protected string OptionExecuteParam {
            [SecuritySafeCritical] private get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionExecuteParam); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionExecuteParam, value); }
        }

        /// <remarks />
        protected bool OptionExecuteTransient {
            [SecuritySafeCritical] private get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionExecuteTransient); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionExecuteTransient, value); }
        }

        /// <remarks />
        protected string OptionInputFile {
            [SecuritySafeCritical] private get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionInputFile); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionInputFile, value); }
        }

        /// <remarks />
        protected string OptionTypeNumbers {
            [SecuritySafeCritical] private get { return _jomLoader.GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionTypeNumbers); }
            [SecuritySafeCritical] set { _jomLoader.SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionTypeNumbers, value); }
        }

        /// <remarks />
        protected bool OptionBootstrapDdb {
            [SecuritySafeCritical] private get { return _jomLoader.GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionBootstrapDdb); }
            [SecuritySafeCritical] set { _jomLoader.SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId.JomLoaderOptionBootstrapDdb, value); }
        }
        #endregion JOOB Command Line Options

        #region Control Functions

        /// <remarks />
        [SecuritySafeCritical]
        public void VerifyOptions()
        {
            // Delegates to the JomLoader, which checks the options as currently stored there; this
            // class adds no checks of its own.
            _jomLoader.VerifyOptions();
        }

        /// <remarks />
        [SecuritySafeCritical]
        public void Start()
        {
            // A zero timeout makes Start return right after launching the task, after one
            // non-blocking check of the exit event. The result of that check is discarded, so
            // callers use Wait or LoadComplete to learn when the run ends.
            Start(TimeSpan.Zero);
        }

        /// <remarks />
        [SecuritySafeCritical]
        public bool Start(TimeSpan timeout)
        {
            // Reset first so a signal left over from an earlier run cannot make this run's Wait
            // return at once. The event stays set once the run ends, so Start's own poll does not
            // take the signal from a later Wait.
            _loaderExitEvent.Reset();

            // Clear results from any earlier run before the new task can report, so ExitCode and
            // CompletedWithErrors never carry values from a previous load.
            _loaderExitHasErrors = false;
            _loaderExitCode = 0;


            // The handler copies the reported error flag and exit code into the fields before
            // setting the exit event, so a caller released by Wait already sees them. It runs on
            // whichever thread raises LoadComplete.
            LoadComplete += (sender, args) => {
                                _loaderExitHasErrors = args.HasErrors;
                                _loaderExitCode = args.ExitCode;
                                _loaderExitEvent.Set();
                            };

            // Release the task and token of a previous run. Task.Dispose throws when its task has
            // not completed, and the empty catch ignores such failures so Start goes on to launch
            // the new run anyway.
            try
            {
                if (_task != null)
                {
                    _task.Dispose();
                }
                if (_cancelToken != null)
                {
                    _cancelToken.Dispose();
                }
            }
            catch
            { }

            // A fresh token source for each run. Its token is passed to StartNew, so cancelling it
            // stops the task only before the task begins; JomLoaderStart itself never reads the
            // token.
            _cancelToken = new CancellationTokenSource();
            // The load runs on a separate task, so the caller is blocked only as long as the
            // timeout it passed.
            _task = Task.Factory.StartNew(JomLoaderStart, _cancelToken.Token);

            // True if the run has already ended within the timeout, false if it is still going.
            return Wait(timeout);
        }

        /// <remarks />
        public bool Wait(TimeSpan timeout)
        {
            // WaitOne(TimeSpan) throws ArgumentOutOfRangeException for timeouts above
            // Int32.MaxValue milliseconds, which TimeSpan.MaxValue exceeds, so that value is
            // mapped to Timeout.Infinite. Negative TimeSpans other than -1 ms are rejected by
            // WaitOne. Because the event stays set after a run ends, every Wait returns true at
            // once until the next Start resets it.
            return timeout != TimeSpan.MaxValue ? _loaderExitEvent.WaitOne(timeout) : _loaderExitEvent.WaitOne(Timeout.Infinite);
        }

        /// <remarks />
        public bool Wait()
        {
            // Blocks with no time limit until the current run ends; an infinite wait only returns
            // once the event is signalled, so the result is true.
            return Wait(TimeSpan.MaxValue);
        }

        /// <remarks />
        [SecuritySafeCritical]
        public void Stop()
        {
            // Passes the request to the JomLoader and changes no state here; the exit event is
            // still set by the task when the run ends.
            _jomLoader.Stop();
        }

        /// <remarks />
        [SecuritySafeCritical]
        public void AbortReorg()
        {
            // Passes the request to the JomLoader; no state of this class changes.
            _jomLoader.AbortReorg();
        }

        #endregion Control Functions

        #region Events

        /// <remarks />
        protected virtual int RaiseDisplayHelpEvent()
        {
            // Copying the delegate to a local means a subscriber removed on another thread between
            // the null check and the call cannot cause a NullReferenceException; every Raise
            // method below follows this pattern. The 0 goes back to the JomLoader whether or not a
            // handler ran.
            var handler = DisplayHelp;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
            return 0;
        }

        /// <remarks />
        protected virtual int RaiseStatusMessageEvent(string message, string elapsedTime)
        {
            // A null or empty elapsed time selects the one-argument constructor, giving
            // ShowElapsedTime false and ElapsedTime empty; any other string gives ShowElapsedTime
            // true with that string.
            var handler = StatusMessage;
            if (handler != null)
            {
                handler(this,
                        string.IsNullOrEmpty(elapsedTime) ? new StatusMessageEventArgs(message) : new StatusMessageEventArgs(message, elapsedTime));
            }
            return 0;
        }

        /// <remarks />
        protected virtual int RaiseStatusJcfMessageEvent(uint lineNumber, string message)
        {
            // The line number and text pass through unchanged, and 0 is returned regardless of
            // what subscribers do.
            var handler = StatusJcfMessage;
            if (handler != null)
            {
                handler(this, new StatusJcfMessageEventArgs(lineNumber, message));
            }
            return 0;
        }

        /// <remarks />
        protected virtual int RaiseDisplayReorganizationCompleteEvent(int exitCode, bool hasErrors, string message)
        {
            // ReorganizationComplete, JcfComplete and LoadComplete share the
            // OperationCompleteEventArgs shape, but only LoadComplete feeds Start's exit handling,
            // so a finished reorganization does not by itself release Wait.
            var handler = ReorganizationComplete;
            if (handler != null)
            {
                handler(this, new OperationCompleteEventArgs(exitCode, hasErrors, message));
            }
            return 0;
        }

        /// <remarks />
        protected virtual int RaiseDisplayJcfCompleteEvent(int exitCode, bool hasErrors, string message)
        {
            // Subscribers can change ExitCode on these args, but the value is never read back; the
            // loader always gets 0.
            var handler = JcfComplete;
            if (handler != null)
            {
                handler(this, new OperationCompleteEventArgs(exitCode, hasErrors, message));
            }
            return 0;
        }

        /// <remarks />
        protected virtual int RaiseDisplayLoadCompleteEvent(int exitCode, bool hasErrors, string message)
        {
            // The only place LoadComplete is raised, and with it Start's subscriber that records
            // the results and sets the exit event. A derived class that overrides this without
            // invoking LoadComplete leaves Wait to be released only when JomLoaderStart finishes.
            var handler = LoadComplete;
            if (handler != null)
            {
                handler(this, new OperationCompleteEventArgs(exitCode, hasErrors, message));
            }
            return 0;
        }

        /// <remarks />
        protected virtual int RaiseMethodInErrorEvent(int errorCode, string errorMessage, string methodName, uint lineNumber)
        {
            // The loader's error code becomes ErrorNumber on the args; the method name and line
            // number pass through unchanged.
            var handler = MethodInError;
            if (handler != null)
            {
                handler(this, new MethodInErrorEventArgs(errorCode, errorMessage, methodName, lineNumber));
            }
            return 0;
        }

        /// <remarks />
        protected virtual int RaiseErrorMessageEvent(string message)
        {
            // Message-only form: the args carry ErrorNumber 0 and an empty OptionName.
            var handler = ErrorMessage;
            if (handler != null)
            {
                handler(this, new ErrorMessageEventArgs(message));
            }
            return 0;
        }

        /// <remarks />
        protected virtual int RaiseErrorMessageBadOptionEvent(string optionName, string message)
        {
            // Goes to the same ErrorMessage event as the plain message, but with OptionName set,
            // so a subscriber can tell an option error by a non-empty OptionName; ErrorNumber is
            // 0.
            var handler = ErrorMessage;
            if (handler != null)
            {
                handler(this, new ErrorMessageEventArgs(optionName, message));
            }
            return 0;
        }

        /// <remarks />
        protected virtual int RaiseErrorMessageByNumberEvent(int errorNumber, string errorMessage)
        {
            // Numbered form: ErrorNumber carries the loader's number and OptionName is empty. A
            // loader number of 0 makes these args indistinguishable from the message-only form.
            var handler = ErrorMessage;
            if (handler != null)
            {
                handler(this, new ErrorMessageEventArgs(errorNumber, errorMessage));
            }
            return 0;
        }

        /// <remarks />
        protected virtual int RaiseSchemaNeedsReorganizationEvent(string schemaName, uint schemaNumber)
        {
            // Name and number pass through unchanged; the loader gets 0.
            var handler = SchemaNeedsReorganization;
            if (handler != null)
            {
                handler(this, new SchemaNeedsReorganizationEventArgs(schemaName, schemaNumber));
            }
            return 0;
        }

        /// <remarks />
        protected virtual int RaiseProcessBlockingReorgEvent(string processOid, string signonName)
        {
            // The process id string is parsed only when there is a subscriber, so with none the
            // string is never examined.
            var handler = ProcessBlockingReorganization;
            if (handler != null)
            {
                ObjectId oid;
                // A string that ObjectId.TryParse rejects becomes ObjectId.NullId, so subscribers
                // always receive an ObjectId and check it against NullId rather than handling a
                // parse error.
                if (!ObjectId.TryParse(processOid, out oid))
                {
                    oid = ObjectId.NullId;
                }

                handler(this, new ProcessBlockingReorganizationEventArgs(oid, signonName));
            }
            return 0;
        }

        /// <remarks />
        protected virtual int RaiseUpdatePercentageEvent(int percentage)
        {
            // The raw percentage is clamped by UpdatePercentageEventArgs, so subscribers see 0 to
            // 100 plus the IsReset flag.
            var handler = UpdatePercentage;
            if (handler != null)
            {
                handler(this, new UpdatePercentageEventArgs(percentage));
            }
            return 0;
        }

        /// <remarks />
        protected virtual int RaiseCreateUpdateProgressEvent()
        {
            var handler = UpdateProgress;
            if (handler != null)
            {
                // The create, set and destroy progress callbacks all raise UpdateProgress; this
                // one sends IsFirstEvent true with empty strings, marking the start of a progress
                // sequence.
                handler(this, new UpdateProgressEventArgs(true));
            }
            return 0;
        }

        /// <remarks />
        protected virtual int RaiseUpdateProgressEvent(string operation, string target, string progress)
        {
            var handler = UpdateProgress;
            if (handler != null)
            {
                // Middle updates: both IsFirstEvent and IsLastEvent are false and the three
                // strings pass through.
                handler(this, new UpdateProgressEventArgs(operation, target, progress));
            }
            return 0;
        }

        /// <remarks />
        protected virtual int RaiseDestroyUpdateProgressEvent()
        {
            var handler = UpdateProgress;
            if (handler != null)
            {
                // Closing update: the false argument yields IsLastEvent true and IsFirstEvent
                // false.
                handler(this, new UpdateProgressEventArgs(false));
            }
            return 0;
        }

        /// <remarks />
        protected virtual int RaiseMessageBoxEvent(uint flags, string caption, string message)
        {
            // The handler answers through args.Response, which starts at 0. With no subscriber, or
            // one that never sets Response, the JomLoader gets 0; with several subscribers sharing
            // one args object, the last assignment wins.
            int result = 0;
            var handler = MessageBox;
            if (handler != null)
            {
                var args = new MessageBoxEventArgs(flags, caption, message);
                handler(this, args);
                result = args.Response;
            }
            return result;
        }

        /// <remarks />
        protected virtual int RaiseDeleteIfAbsentConfirmationEvent(string message)
        {
            // The args start with Result YesToAll, so with no subscriber, or one that leaves
            // Result alone, the loader receives 8, the same value as the fall-through return.
            var handler = DeleteIfAbsentConfirmation;
            if (handler != null)
            {
                var args = new DeleteIfAbsentEventArgs(message);
                handler(this, args);

                // Each ConfirmationResult maps to a fixed integer the JomLoader receives: Yes 6,
                // No 7, YesToAll 8, NoToAll 9, Cancel 2. These do not follow the enum's own
                // underlying values of 0 to 4, so the mapping lives in this switch and cannot be
                // replaced by a cast.
                switch (args.Result)
                {
                    case DeleteIfAbsentEventArgs.ConfirmationResult.Yes:
                        return 6;

                    case DeleteIfAbsentEventArgs.ConfirmationResult.YesToAll:
                        return 8;

                    case DeleteIfAbsentEventArgs.ConfirmationResult.No:
                        return 7;

                    case DeleteIfAbsentEventArgs.ConfirmationResult.NoToAll:
                        return 9;

                    case DeleteIfAbsentEventArgs.ConfirmationResult.Cancel:
                        return 2;

                    default:
                        // A Result outside the five members, possible because the settable
                        // property accepts any cast integer, stops a debug build here; in a
                        // release build it falls through to the return of 8 below.
                        Debug.Assert(false);
                        break;
                }
            }

            // Reached with no subscriber or through the default branch, giving the same answer as
            // YesToAll.
            return 8;
        }

        /// <remarks />
        protected virtual int RaiseLoadSchemaFileFailedEvent(string schemaFileName, int errorCode, uint errorLength, uint errorPosition, uint errorLineNumber,
                                                             string errorMessage)
        {
            // Defaults to the loader's own error code, so without a subscriber that code is handed
            // straight back.
            int result = errorCode;

            var handler = LoadSchemaFileFailed;
            if (handler != null)
            {
                var args = new SchemaFileFailureEventArgs(schemaFileName, errorCode, errorLength, errorPosition, errorLineNumber, errorMessage);
                handler.Invoke(this, args);
                // ErrorCode is the one settable value on these args, letting a handler replace the
                // code returned to the JomLoader; with several subscribers the last write wins.
                result = args.ErrorCode;
            }
            return result;
        }

        /// <remarks />
        protected virtual int RaiseDisplayCompilerErrorEvent(string schemaFileName, int errorCode, uint errorLength, uint errorPosition, uint errorLineNumber,
                                                             string errorMessage)
        {
            // Same pattern as RaiseLoadSchemaFileFailedEvent, with the same
            // SchemaFileFailureEventArgs type but raised on DisplayCompilerError; a handler's
            // ErrorCode becomes the return value.
            int result = errorCode;

            var handler = DisplayCompilerError;
            if (handler != null)
            {
                var args = new SchemaFileFailureEventArgs(schemaFileName, errorCode, errorLength, errorPosition, errorLineNumber, errorMessage);
                handler.Invoke(this, args);
                result = args.ErrorCode;
            }
            return result;
        }

        /// <remarks />
        [SecuritySafeCritical]
        protected void JomLoaderStart()
        {
            // Runs on the task started by Start, so everything here happens off the caller's
            // thread.
            try
            {
                // Only an unnamed thread is given a name, so a pooled thread that already carries
                // a name keeps it.
                if (Thread.CurrentThread.Name == null)
                    Thread.CurrentThread.Name = "Schema Loader";
                // Blocks this task until the JomLoader's Start returns.
                _jomLoader.Start();
            }
            catch
            {
                // Any exception from the load is swallowed, so the task still ends without a
                // fault. The caller sees only what the events reported, and ExitCode and
                // CompletedWithErrors keep their reset values unless LoadComplete fired.
                return;
            }
            finally
            {
                // Set on every exit path, normal or exceptional, so Wait is released even when
                // LoadComplete never fires; setting an event that is already set has no further
                // effect.
                _loaderExitEvent.Set();
            }
        }

        /// <remarks />
        protected string DefaultHelpText()
        {
            // Returns a fixed usage text with nothing filled in. RaiseDisplayHelpEvent sends
            // EventArgs.Empty rather than this text, so a caller or derived class that wants it
            // calls this method directly.
            return @"JOOB batch schema loader usage:

JOOBLOAD path=<database directory>
  [clearRestart=true|false]
  [commandFile=<file name>]
  [deleteIfAbsent=true|false]
  [deletePropertiesIfAbsent=true|false]
  [deleteSchema=<schema name>]
  [ini=<file name>]
  [initiateTransition=true|false]
  [loadStyle=currentSchemaVersion|latestSchemaVersion|onlyStructuralVersioning]
  [reorgAllowUpdates=true|false]
  [replayableReorg=default|true|false]
  [schemaFile=<file name>]
  [server=singleUser|multiUser]
  [showProgress=true|false]
  [suppressReorg=true|false]
  [targetSchema=<schema name> [subschemaOf=<schema name>]]
  [unversionAllSchemas=true|false]
  [unversionSchema=<schema name>]
  [waitForReorg=true|false]

  path                     JOOB Database Directory
  clearRestart             Should the loader restart state be cleared
  commandFile              Fully qualified command file name
  deleteIfAbsent           Should existing elements be deleted
  deletePropertiesIfAbsent Should existing properties be deleted
  deleteSchema             Name of schema to delete
  ini                      Fully qualified INI file name
  initiateTransition       Should reorganization wait before initiating the transition
  loadStyle                The schema version the files should be loaded into
  reorgAllowUpdates        Are updates by other processes allowed during reorganization
  replayableReorg          Should any reorganizations initiated be replayable
  schemaFile               Fully qualified schema file name
  server                   Server mode: singleUser or multiUser
  showProgress             Should the status message be display
  suppressReorg            Should the loader perform a reorganization
  targetSchema             Name of schema to load into
    subschemaOf            Name of superschema for new target schema
  unversionAllSchemas      Should all schemas be unversioned
  unversionSchema          Name of schema to unversion
  waitForReorg             Should the loader wait for any reorganization to complete
";
        }

        #endregion Events

        #region Event Classes

        /// <remarks />
        public sealed class StatusMessageEventArgs: EventArgs
        {
            /// <remarks />
            public bool ShowElapsedTime { get; private set; }

            /// <remarks />
            public string ElapsedTime { get; private set; }

            /// <remarks />
            public string MessageText { get; private set; }

            /// <remarks />
            public StatusMessageEventArgs(string message, string elapsedTime)
            {
                // Two-argument form: ShowElapsedTime is always true here, even for an empty
                // elapsed time; RaiseStatusMessageEvent avoids that case by choosing the other
                // constructor for null or empty.
                ShowElapsedTime = true;
                ElapsedTime = elapsedTime;
                MessageText = message;
            }

            /// <remarks />
            public StatusMessageEventArgs(string message)
            {
                // Form for messages without timing; ElapsedTime is set to an empty string, not
                // null.
                ShowElapsedTime = false;
                ElapsedTime = string.Empty;
                MessageText = message;
            }
        }

        /// <remarks />
        public sealed class StatusJcfMessageEventArgs: EventArgs
        {
            /// <remarks />
            public uint LineNumber { get; private set; }

            /// <remarks />
            public string MessageText { get; private set; }

            /// <remarks />
            public StatusJcfMessageEventArgs(uint lineNumber, string message)
            {
                LineNumber = lineNumber;
                MessageText = message;
            }
        }

        /// <remarks />
        public sealed class MethodInErrorEventArgs: EventArgs
        {
            /// <remarks />
            public int ErrorNumber { get; private set; }

            /// <remarks />
            public string ErrorMessage { get; private set; }

            /// <remarks />
            public string MethodName { get; private set; }

            /// <remarks />
            public uint ErrorLineNumber { get; private set; }

            /// <remarks />
            public MethodInErrorEventArgs(int errorNumber, string message, string method, uint lineNumber)
            {
                // Copies and renames: the message becomes ErrorMessage, the method becomes
                // MethodName and the line number becomes ErrorLineNumber.
                ErrorNumber = errorNumber;
                ErrorMessage = message;
                MethodName = method;
                ErrorLineNumber = lineNumber;
            }
        }

        /// <remarks />
        public sealed class ErrorMessageEventArgs: EventArgs
        {
            /// <remarks />
            public int ErrorNumber { get; private set; }

            /// <remarks />
            public string OptionName { get; private set; }

            /// <remarks />
            public string ErrorMessage { get; private set; }

            /// <remarks />
            public ErrorMessageEventArgs(string message)
            {
                // Each of the three constructors fills the values it does not receive with 0 or an
                // empty string rather than null, so subscribers can test ErrorNumber and
                // OptionName directly.
                ErrorNumber = 0;
                OptionName = string.Empty;
                ErrorMessage = message;
            }

            /// <remarks />
            public ErrorMessageEventArgs(string optionName, string message)
            {
                ErrorNumber = 0;
                OptionName = optionName;
                ErrorMessage = message;
            }

            /// <remarks />
            public ErrorMessageEventArgs(int errorNumber, string message)
            {
                OptionName = string.Empty;
                ErrorNumber = errorNumber;
                ErrorMessage = message;
            }
        }

        /// <remarks />
        public sealed class SchemaNeedsReorganizationEventArgs: EventArgs
        {
            /// <remarks />
            public string SchemaName { get; private set; }

            /// <remarks />
            public uint SchemaNumber { get; private set; }

            /// <remarks />
            public SchemaNeedsReorganizationEventArgs(string schemaName, uint schemaNumber)
            {
                SchemaName = schemaName;
                SchemaNumber = schemaNumber;
            }
        }

        /// <remarks />
        public sealed class ProcessBlockingReorganizationEventArgs: EventArgs
        {
            /// <remarks />
            public ObjectId JoobSessionOid { get; private set; }

            ///<remarks />
            public string ProcessInformation { get; private set; }

            /// <remarks />
            public ProcessBlockingReorganizationEventArgs(ObjectId sessionOid, string processInformation)
            {
                // The second argument, which RaiseProcessBlockingReorgEvent fills with the signon
                // name, is stored as ProcessInformation.
                JoobSessionOid = sessionOid;
                ProcessInformation = processInformation;
            }
        }

        /// <remarks />
        public sealed class UpdatePercentageEventArgs: EventArgs
        {
            /// <remarks />
            public bool IsReset { get; private set; }

            /// <remarks />
            public int Percentage { get; private set; }

            /// <remarks />
            public UpdatePercentageEventArgs(int percentage)
            {
                // Only exactly -1 counts as a reset; other negatives are clamped without it.
                // Worked values: -1 gives IsReset true and Percentage 0, -7 gives false and 0, 42
                // stays 42, and 150 becomes 100.
                IsReset = percentage == -1;
                Percentage = percentage < 0 ? 0 : percentage > 100 ? 100 : percentage;
            }
        }

        /// <remarks />
        public sealed class UpdateProgressEventArgs: EventArgs
        {
            /// <remarks />
            public bool IsFirstEvent { get; private set; }

            /// <remarks />
            public bool IsLastEvent { get; private set; }

            /// <remarks />
            public string Operation { get; private set; }

            /// <remarks />
            public string Target { get; private set; }

            /// <remarks />
            public string Progress { get; private set; }

            /// <remarks />
            public UpdateProgressEventArgs(bool isFirstEvent)
            {
                // IsLastEvent is the inverse of the argument, so this form always marks one end of
                // a sequence: true builds the opening event, false the closing one, and both carry
                // empty strings.
                IsFirstEvent = isFirstEvent;
                IsLastEvent = !isFirstEvent;

                Operation = string.Empty;
                Target = string.Empty;
                Progress = string.Empty;
            }

            /// <remarks />
            public UpdateProgressEventArgs(string operation, string target, string progress)
            {
                // Neither end flag is set, which is how subscribers tell a mid-run update from the
                // opening and closing events.
                IsFirstEvent = false;
                IsLastEvent = false;

                Operation = operation;
                Target = target;
                Progress = progress;
            }
        }

        /// <remarks />
        public sealed class MessageBoxEventArgs: EventArgs
        {
            /// <remarks />
            public uint Flags { get; private set; }

            /// <remarks />
            public string Caption { get; private set; }

            /// <remarks />
            public string Message { get; private set; }

            /// <remarks />
            public int Response { get; set; }

            /// <remarks />
            public MessageBoxEventArgs(uint flags, string caption, string message)
            {
                Flags = flags;
                Caption = caption;
                Message = message;
                // Response is the only writable value; it starts at 0 and is what
                // RaiseMessageBoxEvent returns to the loader after handlers run.
                Response = 0;
            }
        }

        /// <remarks />
        public sealed class DeleteIfAbsentEventArgs: EventArgs
        {
            /// <remarks />
            public enum ConfirmationResult
            {
                /// <remarks />
                Yes,
 
                /// <remarks />
                No,
 
                /// <remarks />
                YesToAll,
 
                /// <remarks />
                NoToAll,
 
                /// <remarks />
                Cancel
            }

            /// <remarks />
            public string ElementName { get; private set; }

            /// <remarks />
            public ConfirmationResult Result { get; set; }

            /// <remarks />
            public DeleteIfAbsentEventArgs(string elementName)
            {
                ElementName = elementName;
                // Starts as YesToAll, which RaiseDeleteIfAbsentConfirmationEvent turns into 8, so
                // a subscriber that does nothing answers the same as one that picks YesToAll. The
                // constructor's argument is the loader's message text, kept as ElementName.
                Result = ConfirmationResult.YesToAll;
            }
        }

        /// <remarks />
        public sealed class SchemaFileFailureEventArgs: EventArgs
        {
            /// <remarks />
            public string SchemaFileName { get; private set; }

            /// <remarks />
            public int ErrorCode { get; set; }

            /// <remarks />
            public uint ErrorLength { get; private set; }

            /// <remarks />
            public uint ErrorPosition { get; private set; }

            /// <remarks />
            public uint ErrorLineNumber { get; private set; }

            /// <remarks />
            public string ErrorMessage { get; private set; }

            /// <remarks />
            public SchemaFileFailureEventArgs(string schemaFileName, int errorCode, uint errorLength, uint errorPosition, uint errorLineNumber,
                                              string errorMessage)
            {
                SchemaFileName = schemaFileName;
                // ErrorCode starts as the loader's code and, having a public setter, is the value
                // the raising method returns after handlers run; every other value is read-only.
                ErrorCode = errorCode;
                ErrorLength = errorLength;
                ErrorPosition = errorPosition;
                ErrorLineNumber = errorLineNumber;
                ErrorMessage = errorMessage;
            }
        }

        /// <remarks />
        public sealed class OperationCompleteEventArgs: EventArgs
        {
            /// <remarks />
            public int ExitCode { get; set; }

            /// <remarks />
            public bool HasErrors { get; private set; }

            /// <remarks />
            public string Message { get; private set; }

            /// <remarks />
            public OperationCompleteEventArgs(int exitCode, bool hasError, string message)
            {
                // ExitCode has a public setter, but none of the raising methods read it back, so a
                // change is visible only to subscribers that run later on the same args.
                ExitCode = exitCode;
                HasErrors = hasError;
                Message = message;
            }
        }
        #endregion Classes

        #region Disposable

        /// <remarks />
        public void Dispose()
        {
            // Runs the managed cleanup once, then suppresses the finalizer so Dispose(false) does
            // not run later.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <remarks />
        ~JoobLoader()
        {
            // Finalizer path: Dispose(false) skips the task and token and only disposes the
            // JomLoader.
            Dispose(false);
        }

        /// <remarks />
        [SecuritySafeCritical]
        protected virtual void Dispose(bool disposing)
        {
            // The flag is set before any cleanup, so repeat calls, including the finalizer after
            // an explicit Dispose, return at once.
            if (_disposed)
                return;
            _disposed = true;

            try
            {
                if (disposing)
                {
                    // Cancel stops the task only if it has not yet begun; once JomLoaderStart is
                    // running it does not check the token.
                    if (_cancelToken != null)
                        _cancelToken.Cancel();

                    if (_task != null)
                    {
                        // Polls up to 10 times with 500 ms sleeps, so at most about 5 seconds
                        // while the status is Running; a task still WaitingToRun or already
                        // finished ends the loop at once.
                        for (int i = 10; _task.Status == TaskStatus.Running && i > 0; --i)
                            Thread.Sleep(500);
                        // Reached once the wait ends, whether because the task stopped running or
                        // because the ten tries ran out.
                        _task.Dispose();
                    }
                }

                // Runs for both Dispose and the finalizer, so the JomLoader is disposed even when
                // the object is never disposed explicitly.
                _jomLoader.Dispose();
            }
            finally
            {
                // Cleared in finally so the token source reference is dropped even when an earlier
                // step throws; _task keeps its reference.
                _cancelToken = null;
            }
        }

        #endregion Disposable
    }
}
