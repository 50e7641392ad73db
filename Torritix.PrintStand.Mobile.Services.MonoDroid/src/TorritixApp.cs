using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Telephony;
using Android.Util;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;
using ValvoLin.Utilities;
using Exception = Java.Lang.Exception;
using Thread = Java.Lang.Thread;

namespace Torritix.PrintStand.Mobile.Services
{
	[Application]
	public class TorritixApp : Application {
        private static Context context;
        private static TelephonyManager telManager = null;
        private Thread.IUncaughtExceptionHandler excHandler;
        public static bool created = false;
		public static Context Context {
		    get { 
                return context;
		    } 
            private set {
                context = value; 
                
            }
		}

	    public static TelephonyManager TelManager {
            get {
                if (telManager == null) {
                    telManager = (TelephonyManager)Context.GetSystemService(Context.TelephonyService);
                }
                return telManager;
            }
        }

		public TorritixApp(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) {
		}

	    public override void OnCreate() {
            base.OnCreate();
            // The factory must be in place before anything reads configuration. Building the
            // singleton loads the config and can throw FactoryInitializationException, which stops
            // OnCreate before any handler is registered.
            FactoryFacade.Factory = ServiceFactory.Instance;
            FactoryFacade.LogerFactory = LogerFactory.Instance;
            TorritixConfiguration config = FactoryFacade.Factory.Configuration.GetConfig();
            created = true;

	        // Setting Handled to true on managed exceptions that reach the Android runtime is what
	        // keeps the process alive.
	        AndroidEnvironment.UnhandledExceptionRaiser += OnUnhandledException;

            // Sets the default exception handler so that not handled exceptions
            // will call our generic exception handler
            excHandler = new GeneralExceptionHandler(FactoryFacade.Factory);
            Thread.DefaultUncaughtExceptionHandler = excHandler;

            //register a method that will do log service errors if occured
            ServiceErrorListener.Instance.OnServiceError += (sender, args)
                => FactoryFacade.Factory.Loger.LogException("SERVICE_ERROR", args.Error, true);

            // sets the application root
            Context = ApplicationContext;

            //set the files path on the application
            var wrapper = new ContextWrapper(Context);
            // FilesDir is set before Products is resolved below.
            FactoryFacade.Factory.FilesDir = wrapper.FilesDir.AbsolutePath;
            wrapper = null;

	        FactoryFacade.Factory.Products.ForApp();
	    }

        /// <summary>
        /// Called just before the exception propagates into Mono's runtime. This handler
        /// permits the application to stop the function from propagating further and this
        /// is the approach that we're taking in order to prevent the application from 
        /// terminating.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">The event source.</param>
        private static void OnUnhandledException(object sender, RaiseThrowableEventArgs e) {
            try {
                FactoryFacade.Factory.Loger.LogException("UNHANDLED_EXCEPTION", e.Exception, false);
                e.Handled = true;
            } catch (System.Exception ex) {
                // If logging itself throws, Handled stays false and the exception keeps
                // propagating. Android Log is used here so the failure is still recorded.
                Log.Error("ON_UNHANDLED", ex.Message + "\n" + ex.StackTrace);
            }
        }
    }

    public class FactoryInitializationException : System.Exception
    {
        public FactoryInitializationException(String message, System.Exception inner) : base(message, inner) { }
    }
}
