using SelroVel.Joob.Interop;
using System;
using System.Text;
using System.Security;

namespace SelroVel.Joob.Internals
{


	/// <summary>
	/// Helper class for using the Jade JOM loader tool
	/// </summary>
	internal class JomLoader : IDisposable
	{
		#region Event delegates

		/// <summary>
		/// Unset delegates make the matching callback return 0. Each delegate runs while
		/// _secondaryLock is held, so it must not call Stop, AbortReorg or Close from another
		/// thread and then wait for that call.
		/// </summary>
		[SecuritySafeCritical]
		public Func<int> DisplayHelp;
		[SecuritySafeCritical]
		public Func<string, string, int> DisplayMessage;
		[SecuritySafeCritical]
		public Func<uint, string, int> DisplayJcfMessage;
		[SecuritySafeCritical]
		public Func<string, uint, int> DisplaySchemaNeedsReorg;
		[SecuritySafeCritical]
		public Func<string, string, int> DisplayProcessBlockingReorg;
		[SecuritySafeCritical]
		public Func<int, string, string, uint, int> DisplayMethodInError;
		[SecuritySafeCritical]
		public Func<string, int> ErrorMessage;
		[SecuritySafeCritical]
		public Func<int, string, int> ErrorMessageNumber;
		[SecuritySafeCritical]
		public Func<string, string, int> ErrorMessageOption;
		[SecuritySafeCritical]
		public Func<int, int> UpdateProgressPercentage;
		[SecuritySafeCritical]
		public Func<int> CreateProgressUi;
		[SecuritySafeCritical]
		public Func<string, string, string, int> SetProgressUi;
		[SecuritySafeCritical]
		public Func<int> DestroyProgressUi;
		[SecuritySafeCritical]
		public Func<uint, string, string, int> MessageBox;
		[SecuritySafeCritical]
		public Func<string, int> DeleteIfAbsentConfirmation;
		[SecuritySafeCritical]
		public Func<string, int, uint, uint, uint, string, int> DisplayCompilerError;
		[SecuritySafeCritical]
		public Func<string, int, uint, uint, uint, string, int> LoadSchemaFileFailed;
		[SecuritySafeCritical]
		public Func<int, bool, string, int> DisplayReorgComplete;
		[SecuritySafeCritical]
		public Func<int, bool, string, int> DisplayJcfComplete;
		[SecuritySafeCritical]
		public Func<int, bool, string, int> DisplayLoadComplete;

		#endregion

		#region Public members

		/// <summary>
		/// Instantiates an instance of the loader tool (class)
		/// </summary>
		[SecuritySafeCritical]
		public JomLoader()
		{
			// The native loader is created at once. If creation throws, the finalizer still runs
			// and Close returns early on the zero handle.
			Open();
		}

		/// <summary>
		/// Sets the value for a string argument described by one og the JomLoaderOptionId enumeraion constants. 
		/// </summary>
		/// <param name="argument">C# representation of JomLoaderOptionId enumeraion constants.</param>
		/// <param name="value">Value for the string argument that will be used by the JOM loader.</param>
		[SecuritySafeCritical]
		public void SetStringArgument(JomToolsNativeMethods.JomLoaderOptionId argument, string value)
		{
			int jomResult;

			// _primaryLock serializes configuration and lifecycle calls. Stop and AbortReorg take
			// only _secondaryLock, so they are not held up by a call that holds _primaryLock, such
			// as Start.
			lock(_primaryLock)
			{
				jomResult=JomToolsNativeMethods.LoaderSetStringArgument(_loaderHandle, argument, value);
			}

			ExceptionHelper.CheckJomResult(jomResult);
		}

		/// <summary>
		/// Gets an arguments for a string-type representation of the JomLoaderOptionId enumeraion constants. 
		/// </summary>
		/// <param name="argument">C# representation of JomLoaderOptionId enumeraion constants.</param>
		/// <returns>Value for the string argument that will be used by the JOM loader.</returns>
		[SecuritySafeCritical]
		public string GetStringArgument(JomToolsNativeMethods.JomLoaderOptionId argument)
		{
			// String arguments longer than this 1024-character buffer do not fit.
			var strBuff=new StringBuilder(1024);
			int jomResult;

			lock(_primaryLock)
			{
				jomResult=JomToolsNativeMethods.LoaderGetStringArgument(_loaderHandle, argument, strBuff, strBuff.Capacity);
			}

			ExceptionHelper.CheckJomResult(jomResult);
			return strBuff.ToString();
		}

		/// <summary>
		/// Sets the value for a boolean argument described by the one of the JomLoaderOptionId enumeraion constants. 
		/// </summary>
		/// <param name="argument">C# representation of JomLoaderOptionId enumeraion constants.</param>
		/// <param name="value">Value for the boolean argument that will be used by the JOM loader. </param>
		public void SetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId argument, bool value)
		{
			SetIntegerArgument(argument, value ? 1 : 0);
		}

		/// <summary>
		/// Gets an argument for a boolean-type representation of the JomLoaderOptionId enumeraion constants. 
		/// </summary>
		/// <param name="argument">C# representation of JomLoaderOptionId enumeraion constants.</param>
		/// <returns>Value for the boolean argument that will be used by the JOM loader.</returns>
		public bool GetBooleanArgument(JomToolsNativeMethods.JomLoaderOptionId argument)
		{
			int result=GetIntegerArgument(argument);
			// Only exactly 1 reads as true; any other nonzero value reads as false.
			return result==1;
		}

		/// <summary>
		/// Sets the value for an integer argument described by the one of the JomLoaderOptionId enumeraion constants. 
		/// </summary>
		/// <param name="argument">C# representation of JomLoaderOptionId enumeraion constants.</param>
		/// <param name="value">Value for the integer argument that will be used by the JOM loader to load the given environment. </param>
		[SecuritySafeCritical]
		public void SetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId argument, int value)
		{
			int jomResult;

			lock(_primaryLock)
			{
				jomResult=JomToolsNativeMethods.LoaderSetIntegerArgument(_loaderHandle, argument, value);
			}

			ExceptionHelper.CheckJomResult(jomResult);
		}
           
		/// <summary>
		/// Gets an argument for an integer-type representation of the JomLoaderOptionId enumeraion constants. 
		/// </summary>
		/// <param name="argument">C# representation of JomLoaderOptionId enumeraion constants.</param>
		/// <returns>Value for the interger argument that will be used by the JOM loader.</returns>
		[SecuritySafeCritical]
		public int GetIntegerArgument(JomToolsNativeMethods.JomLoaderOptionId argument)
		{
			int result;
			int jomResult;
			lock(_primaryLock)
			{
				jomResult=JomToolsNativeMethods.LoaderGetIntegerArgument(_loaderHandle, argument, out result);
			}

			ExceptionHelper.CheckJomResult(jomResult);
			return result;
		}

		/// <summary>
		/// Validates that the arguments set for the jom loader are valid. Throws an exception on error.
		/// </summary>
		[SecuritySafeCritical]
		public void VerifyOptions()
		{
			int jomResult;
			lock(_primaryLock)
			{
				jomResult=JomToolsNativeMethods.LoaderVerifyOptions(_loaderHandle);
			}
			ExceptionHelper.CheckJomResult(jomResult);
		}

		/// <summary>
		/// Creates the loading requested in the jom loader and starts the asynchronicity callback function.
		/// </summary>
		[SecuritySafeCritical]
		public void Start()
		{
			int jomResult;
			lock(_primaryLock)
			{
				jomResult=JomToolsNativeMethods.LoaderStart(_loaderHandle);
			}
			ExceptionHelper.CheckJomResult(jomResult);
		}

		/// <summary>
		/// Stops the jom loader, ending the creation of the JADE environment. A jom loader operation cannot be stopped.
		/// </summary>
		[SecuritySafeCritical]
		public void Stop()
		{
			int jomResult;
			// Uses _secondaryLock, so Stop waits for a running callback to finish but not for
			// calls holding _primaryLock.
			lock(_secondaryLock)
			{
				jomResult=JomToolsNativeMethods.LoaderStop(_loaderHandle);
			}
			ExceptionHelper.CheckJomResult(jomResult);
		}

        /// <summary>
        /// Calls the JomToolsNativeMethods method to send message to the loader. The JOM loader then attempts to abort the reorganization by
        ///	setting its failed return code, failure constant and COMPLETE_ID_FIELD fields to non-zero and then ending.
        /// </summary>
		[SecuritySafeCritical]
		public void AbortReorg()
		{
			int jomResult;
			lock(_secondaryLock)
			{
				jomResult=JomToolsNativeMethods.LoaderSendMsgAbortReorg(_loaderHandle);
			}
			ExceptionHelper.CheckJomResult(jomResult);
		}

		#endregion

		#region Protected members

		/// <summary>
		/// Opens the connection to the underlying (managed class instance) for the jom loader.
		/// </summary>
		[SecuritySafeCritical]
		protected void Open()
		{
			if(_loaderHandle!=IntPtr.Zero) return;

			// Kept in a field so the delegate stays reachable while native code holds its function
			// pointer. A local would become collectible as soon as LoaderCreate returned.
			_jomLoaderCallbackMethodDelegate=new JomToolsNativeMethods.JomLoaderCallbackMethodDelegate(CallbackMethod);

			int jomResult;
			lock(_primaryLock)
			{
				jomResult=JomToolsNativeMethods.LoaderCreate(out _loaderHandle, _jomLoaderCallbackMethodDelegate);
			}
			ExceptionHelper.CheckJomResult(jomResult);
		}

		/// <summary>
		/// Close the connection to the underlying (managed class instance) for the jom loader.
		/// </summary>
		[SecuritySafeCritical]
		protected void Close()
		{
			if(_loaderHandle==IntPtr.Zero) return;

			int jomResult;
			// The locks are taken in the order primary, then secondary. Any other code that takes
			// both must use the same order to avoid deadlock.
			lock(_primaryLock)
			{
				lock(_secondaryLock)
				{
					jomResult=JomToolsNativeMethods.LoaderDestroy(_loaderHandle);
				}
			}
			ExceptionHelper.CheckJomResult(jomResult);
			// The handle is cleared only after a successful destroy. If the check throws, it stays
			// set.
			_loaderHandle=IntPtr.Zero;
		}

		/// <summary>
		/// Callback method for the JOM loader process to execute when an event has been concluded in the process.
		/// </summary>
		/// <param name="data"></param>
		/// <returns>The result of the callback</returns>
		[SecuritySafeCritical]
		protected int CallbackMethod(JomToolsNativeMethods.JomLoaderCallbackData data)
		{
			// Callback ids not listed below return 0.
			int result=0;
			lock(_secondaryLock)
			{
				switch(data.CallbackDataId)
				{
					case JomToolsNativeMethods.JomLoaderCallbackDataId.DisplayHelpText:
						if (DisplayHelp!=null)
						{
							result=DisplayHelp();
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.DisplayMessage:
						if (DisplayMessage!=null)
						{
							result=DisplayMessage(data.Message, data.Caption);
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.DisplayJcfMessage:
						if (DisplayJcfMessage!=null)
						{
							result=DisplayJcfMessage(data.ErrorLineNumber, data.Message);
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.DisplayMethodInError:
						if (DisplayMethodInError!=null)
						{
							result=DisplayMethodInError(data.ErrorCode, data.ErrorMessage, data.Target, data.ErrorLineNumber);
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.DisplaySchemaNeedsReorg:
						if (DisplaySchemaNeedsReorg!=null)
						{
							result=DisplaySchemaNeedsReorg(data.SchemaName, data.SchemaNumber);
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.DisplayProcessBlockingReorg:
						if (DisplayProcessBlockingReorg!=null)
						{
							result=DisplayProcessBlockingReorg( data.Target, data.Operation);
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.ErrorMessage:
						if (ErrorMessage!=null)
						{
							result=ErrorMessage(data.ErrorMessage);
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.ErrorMessageNumber:
						if (ErrorMessageNumber!=null)
						{
							result=ErrorMessageNumber(data.ErrorCode, data.ErrorMessage);
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.ErrorMessageOption:
						if (ErrorMessageOption!=null)
						{
							result=ErrorMessageOption(data.Target, data.ErrorMessage);
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.UpdateProgressPercentage:
						if (UpdateProgressPercentage!=null)
						{
							result=UpdateProgressPercentage(data.Percentage);
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.CreateProgressUi:
						if (CreateProgressUi!=null)
						{
							result=CreateProgressUi();
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.SetProgressUi:
						if (SetProgressUi!=null)
						{
							result=SetProgressUi(data.Operation, data.Target, data.Progress);
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.DestroyProgressUi:
						if (DestroyProgressUi!=null)
						{
							result=DestroyProgressUi();
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.MessageBox:
						if (MessageBox!=null)
						{
							result=MessageBox(data.MessageBoxOptions, data.Caption, data.Message);
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.DeleteIfAbsentConfirmation:
						if (DeleteIfAbsentConfirmation!=null)
						{
							result=DeleteIfAbsentConfirmation(data.Message);
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.DisplayCompilerError:
						if (DisplayCompilerError!=null)
						{
							result=DisplayCompilerError(data.SchemaFileName, data.ErrorCode, data.ErrorLength, data.ErrorPosition, data.ErrorLineNumber, data.ErrorMessage);
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.LoadSchemaFileFailed:
						if (LoadSchemaFileFailed!=null)
						{
							result=LoadSchemaFileFailed(data.SchemaFileName, data.ErrorCode, data.ErrorLength, data.ErrorPosition, data.ErrorLineNumber, data.ErrorMessage);
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.DisplayReorgComplete:
						if (DisplayReorgComplete!=null)
						{
							// The bool passed on is true only when ErrorPosition is exactly 1; the
							// same applies to the two cases below.
							result=DisplayReorgComplete(data.ErrorCode, (data.ErrorPosition==1), data.ErrorMessage);
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.DisplayJcfComplete:
						if (DisplayJcfComplete!=null)
						{
							result=DisplayJcfComplete(data.ErrorCode, (data.ErrorPosition==1), data.ErrorMessage);
						}
						break;
					case JomToolsNativeMethods.JomLoaderCallbackDataId.DisplayLoadComplete:
						if (DisplayLoadComplete!=null)
						{
							result=DisplayLoadComplete(data.ErrorCode, (data.ErrorPosition==1), data.ErrorMessage);
						}
						break;
				}
			}
			return result;
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing managed and unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// This object will be cleaned up by the Dispose method.
			// Therefore, you should call GC.SupressFinalize to
			// take this object off the finalization queue
			// and prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Runs on the finalizer thread and can block there on the locks that Close takes.
		/// </summary>
		~JomLoader()
		{
			Dispose(false);
		}

		protected virtual void Dispose(bool disposing)
		{
			if(_disposed) return;

			// Set a flag so that we know this method has been called - and thus disposed of managed and unmanaged resources previously
			_disposed=true;

			try
			{
				try
				{
					// Stop is called only on explicit disposal; the finalizer path goes straight
					// to Close.
					if(disposing)
						Stop(); // Secure dispose - code associated with managed resources.
				}
				finally
				{
					// In a finally block so the native handle is destroyed even when Stop throws.
					Close();     // Secure dispose - code associated with unmanaged resources
				}
			}
			catch(Exception)
			{
			}
		}


		#endregion

		#region private & protected fields
		private IntPtr                              _loaderHandle;
		private bool                                _disposed;
		private JomToolsNativeMethods.JomLoaderCallbackMethodDelegate     _jomLoaderCallbackMethodDelegate;
		private readonly object                     _primaryLock=new object();
		private readonly object                     _secondaryLock=new object();
		#endregion
	}
}
