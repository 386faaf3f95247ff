namespace SelroVel.Joob.Exceptions {
    using System;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Cease use of the specified object for the purpose intended. Contact the supplier of the object..
        /// </summary>
        public static string Jom_P01283Action {
            get {
                return ResourceManager.GetString("Jom_P01283Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The cause of this problem is likely to be a non-transient fault attributable to the underlying component identified in the first line of this message above..
        /// </summary>
        public static string Jom_P01283Cause {
            get {
                return ResourceManager.GetString("Jom_P01283Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check object usage... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01283... Explanation: An error has occurred invoking get on the specified instance object of the specified class using its accessor. An inner exception is given in the first line of this message above..
        /// </summary>
        public static string Jom_P01283Text {
            get {
                return ResourceManager.GetString("Jom_P01283Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Cease use of the specified object for the purpose intended. Contact the supplier of the object..
        /// </summary>
        public static string Jom_P01284Action {
            get {
                return ResourceManager.GetString("Jom_P01284Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The cause of this problem is likely to be a non-transient fault attributable to the underlying constructor identified in the first line of this message above..
        /// </summary>
        public static string Jom_P01284Cause {
            get {
                return ResourceManager.GetString("Jom_P01284Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the constructor... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01284... Explanation: An error has occurred invoking the specified constructor for the specified class. An inner exception is given in the first line of this message above..
        /// </summary>
        public static string Jom_P01284Text {
            get {
                return ResourceManager.GetString("Jom_P01284Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check that the property has been set on this business object type and that the property&apos;s compiled variant/value combination exists..
        /// </summary>
        public static string Jom_P01285Action {
            get {
                return ResourceManager.GetString("Jom_P01285Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The property or accessor has not been set..
        /// </summary>
        public static string Jom_P01285Cause {
            get {
                return ResourceManager.GetString("Jom_P01285Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the variant... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01285... Explanation: The value was is not present in the variant designated by the accessor..
        /// </summary>
        public static string Jom_P01285Text {
            get {
                return ResourceManager.GetString("Jom_P01285Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check the specified property&apos;s variant and ensure it exists on this business object type..
        /// </summary>
        public static string Jom_P01286Action {
            get {
                return ResourceManager.GetString("Jom_P01286Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The specified object has not been set..
        /// </summary>
        public static string Jom_P01286Cause {
            get {
                return ResourceManager.GetString("Jom_P01286Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find the reason... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01286... Explanation: The specified object has not been set..
        /// </summary>
        public static string Jom_P01286Text {
            get {
                return ResourceManager.GetString("Jom_P01286Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check that the property named has an accessor defined on this business object type..
        /// </summary>
        public static string Jom_P01287Action {
            get {
                return ResourceManager.GetString("Jom_P01287Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The accessor has not been set..
        /// </summary>
        public static string Jom_P01287Cause {
            get {
                return ResourceManager.GetString("Jom_P01287Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the accessor... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01287... Explanation: The specified accessor is not defined..
        /// </summary>
        public static string Jom_P01287Text {
            get {
                return ResourceManager.GetString("Jom_P01287Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check the exception thrown by the called operation and action accordingly..
        /// </summary>
        public static string Jom_P01288Action {
            get {
                return ResourceManager.GetString("Jom_P01288Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The cause of this problem is likely to be a non-transient fault attributable to a called operation..
        /// </summary>
        public static string Jom_P01288Cause {
            get {
                return ResourceManager.GetString("Jom_P01288Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check context... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01288... Explanation: The method may throw an exception..
        /// </summary>
        public static string Jom_P01288Text {
            get {
                return ResourceManager.GetString("Jom_P01288Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check that the object indicated has been correctly instantiated and is accessible..
        /// </summary>
        public static string Jom_P01289Action {
            get {
                return ResourceManager.GetString("Jom_P01289Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The specified &quot;this&quot; key could not be found in the cache..
        /// </summary>
        public static string Jom_P01289Cause {
            get {
                return ResourceManager.GetString("Jom_P01289Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check context... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01289... Explanation: The value would otherwise have been added to the cache once accessed..
        /// </summary>
        public static string Jom_P01289Text {
            get {
                return ResourceManager.GetString("Jom_P01289Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check that the object exists..
        /// </summary>
        public static string Jom_P01291Action {
            get {
                return ResourceManager.GetString("Jom_P01291Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The specified iterator key could not be resolved. .
        /// </summary>
        public static string Jom_P01291Cause {
            get {
                return ResourceManager.GetString("Jom_P01291Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check iterator... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01291... Explanation: The method throws an exception..
        /// </summary>
        public static string Jom_P01291Text {
            get {
                return ResourceManager.GetString("Jom_P01291Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check class availability..
        /// </summary>
        public static string Jom_P01292Action {
            get {
                return ResourceManager.GetString("Jom_P01292Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The inner exception occurred when trying to create an instance of the object specified..
        /// </summary>
        public static string Jom_P01292Cause {
            get {
                return ResourceManager.GetString("Jom_P01292Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check class... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01292... Explanation: The method throws an exception....
        /// </summary>
        public static string Jom_P01292Text {
            get {
                return ResourceManager.GetString("Jom_P01292Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Identify inner cause..
        /// </summary>
        public static string Jom_P01293Action {
            get {
                return ResourceManager.GetString("Jom_P01293Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The numeric conversion failed..
        /// </summary>
        public static string Jom_P01293Cause {
            get {
                return ResourceManager.GetString("Jom_P01293Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check numeric conversion being performed... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01293... Explanation: An inner exception occurred converting to the specified numeric type. An inconvertible string or an out-of-range value are typical causes. Additional information about the inner exception (number and corresponding message) is logged separately..
        /// </summary>
        public static string Jom_P01293Text {
            get {
                return ResourceManager.GetString("Jom_P01293Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check that the file exists and is accessible..
        /// </summary>
        public static string Jom_P01294Action {
            get {
                return ResourceManager.GetString("Jom_P01294Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The configuration file could not be opened..
        /// </summary>
        public static string Jom_P01294Cause {
            get {
                return ResourceManager.GetString("Jom_P01294Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check configuration file... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01294... Explanation: An inner exception occurred reading the specified file..
        /// </summary>
        public static string Jom_P01294Text {
            get {
                return ResourceManager.GetString("Jom_P01294Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check the context in which this error occurred..
        /// </summary>
        public static string Jom_P01295Action {
            get {
                return ResourceManager.GetString("Jom_P01295Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value set has not been initialized..
        /// </summary>
        public static string Jom_P01295Cause {
            get {
                return ResourceManager.GetString("Jom_P01295Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check that the accessor specified has been initialized in the derived class constructor... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01295... Explanation: The set contains no elements..
        /// </summary>
        public static string Jom_P01295Text {
            get {
                return ResourceManager.GetString("Jom_P01295Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Re-submit the request and if the problem persists, contact your support representative..
        /// </summary>
        public static string Jom_P01296Action {
            get {
                return ResourceManager.GetString("Jom_P01296Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The cause of this problem is not known..
        /// </summary>
        public static string Jom_P01296Cause {
            get {
                return ResourceManager.GetString("Jom_P01296Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01296... Explanation: An internal error has occurred. This may be due to corrupt files, for example..
        /// </summary>
        public static string Jom_P01296Text {
            get {
                return ResourceManager.GetString("Jom_P01296Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check that the argument specified is not null..
        /// </summary>
        public static string Jom_P01298Action {
            get {
                return ResourceManager.GetString("Jom_P01298Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A null argument was passed to a method that does not accept it..
        /// </summary>
        public static string Jom_P01298Cause {
            get {
                return ResourceManager.GetString("Jom_P01298Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the argument in the method with name {0}... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01298... Explanation: Null arguments are not accepted..
        /// </summary>
        public static string Jom_P01298Text {
            get {
                return ResourceManager.GetString("Jom_P01298Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check configuration file contains message..
        /// </summary>
        public static string Jom_P01300Action {
            get {
                return ResourceManager.GetString("Jom_P01300Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The configuration file keyed message was not found..
        /// </summary>
        public static string Jom_P01300Cause {
            get {
                return ResourceManager.GetString("Jom_P01300Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check configuration file... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01300... Explanation: An exception has occurred trying to convert the property value to the required type..
        /// </summary>
        public static string Jom_P01300Text {
            get {
                return ResourceManager.GetString("Jom_P01300Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check string is a suitable value for the type being converted to. Identify the inner cause using the instruction given below..
        /// </summary>
        public static string Jom_P01301Action {
            get {
                return ResourceManager.GetString("Jom_P01301Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The supplied value is incorrectly formatted..
        /// </summary>
        public static string Jom_P01301Cause {
            get {
                return ResourceManager.GetString("Jom_P01301Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check value input... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01301... Explanation: An exception has occurred attempting to convert a string..
        /// </summary>
        public static string Jom_P01301Text {
            get {
                return ResourceManager.GetString("Jom_P01301Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check what is being cast. Also check that the value being cast is not null..
        /// </summary>
        public static string Jom_P01302Action {
            get {
                return ResourceManager.GetString("Jom_P01302Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Object cannot be cast to the type required. Possibly a null value was being cast..
        /// </summary>
        public static string Jom_P01302Cause {
            get {
                return ResourceManager.GetString("Jom_P01302Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check cast... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01302... Explanation: An internal error has occurred when trying to cast the object to the type required..
        /// </summary>
        public static string Jom_P01302Text {
            get {
                return ResourceManager.GetString("Jom_P01302Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check inner exception. Identify the inner cause using the instruction given below..
        /// </summary>
        public static string Jom_P01303Action {
            get {
                return ResourceManager.GetString("Jom_P01303Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An inner exception has occurred while referencing an object.
        /// </summary>
        public static string Jom_P01303Cause {
            get {
                return ResourceManager.GetString("Jom_P01303Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check reference... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01303... Explanation: An internal error has occurred when referencing the object..
        /// </summary>
        public static string Jom_P01303Text {
            get {
                return ResourceManager.GetString("Jom_P01303Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Specify the provider name in the given argument..
        /// </summary>
        public static string Jom_P01304Action {
            get {
                return ResourceManager.GetString("Jom_P01304Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception has occurred getting a provider interface..
        /// </summary>
        public static string Jom_P01304Cause {
            get {
                return ResourceManager.GetString("Jom_P01304Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check interface... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01304... Explanation: No provider name specified..
        /// </summary>
        public static string Jom_P01304Text {
            get {
                return ResourceManager.GetString("Jom_P01304Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check the provider name given..
        /// </summary>
        public static string Jom_P01305Action {
            get {
                return ResourceManager.GetString("Jom_P01305Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The named provider could not be found..
        /// </summary>
        public static string Jom_P01305Cause {
            get {
                return ResourceManager.GetString("Jom_P01305Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check provider... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01305... Explanation: An inner exception occurred and has been logged..
        /// </summary>
        public static string Jom_P01305Text {
            get {
                return ResourceManager.GetString("Jom_P01305Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Choose a file location less than the maximum permitted..
        /// </summary>
        public static string Jom_P01306Action {
            get {
                return ResourceManager.GetString("Jom_P01306Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GetPath requested with path argument too big..
        /// </summary>
        public static string Jom_P01306Cause {
            get {
                return ResourceManager.GetString("Jom_P01306Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check path argument... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01306... Explanation: A maximum size of 8192 characters is permitted..
        /// </summary>
        public static string Jom_P01306Text {
            get {
                return ResourceManager.GetString("Jom_P01306Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check the path value provided in the path argument..
        /// </summary>
        public static string Jom_P01307Action {
            get {
                return ResourceManager.GetString("Jom_P01307Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception has occurred in a file containment operation..
        /// </summary>
        public static string Jom_P01307Cause {
            get {
                return ResourceManager.GetString("Jom_P01307Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check path... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01307... Explanation: An inner exception occurred and was rethrown..
        /// </summary>
        public static string Jom_P01307Text {
            get {
                return ResourceManager.GetString("Jom_P01307Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check path... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01308..
        /// </summary>
        public static string Jom_P01308Action {
            get {
                return ResourceManager.GetString("Jom_P01308Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception has occurred in File.GetAttributes. An inner exception is given in the first line of this message above..
        /// </summary>
        public static string Jom_P01308Cause {
            get {
                return ResourceManager.GetString("Jom_P01308Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check GetAttributes... Explanation: The method File.GetAttributes raised an exception during operation. The operation native exception text is: {1}. The exception stack trace is: {2}..
        /// </summary>
        public static string Jom_P01308Text {
            get {
                return ResourceManager.GetString("Jom_P01308Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Identify and address the cause of the inner exception. Then repeat the original operation..
        /// </summary>
        public static string Jom_P01309Action {
            get {
                return ResourceManager.GetString("Jom_P01309Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception has occurred loading assembly..
        /// </summary>
        public static string Jom_P01309Cause {
            get {
                return ResourceManager.GetString("Jom_P01309Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check name argument... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01309... Explanation: The method raised an inner exception during operation..
        /// </summary>
        public static string Jom_P01309Text {
            get {
                return ResourceManager.GetString("Jom_P01309Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Identify and address the cause of the inner exception..
        /// </summary>
        public static string Jom_P01310Action {
            get {
                return ResourceManager.GetString("Jom_P01310Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception has occurred loading types from an assembly..
        /// </summary>
        public static string Jom_P01310Cause {
            get {
                return ResourceManager.GetString("Jom_P01310Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check name argument... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01310... Explanation: The GetMarshableExportedTypes method raised an inner exception during operation..
        /// </summary>
        public static string Jom_P01310Text {
            get {
                return ResourceManager.GetString("Jom_P01310Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Identify and address the cause of the inner exception..
        /// </summary>
        public static string Jom_P01311Action {
            get {
                return ResourceManager.GetString("Jom_P01311Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception has occurred getting a type from a string..
        /// </summary>
        public static string Jom_P01311Cause {
            get {
                return ResourceManager.GetString("Jom_P01311Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check name argument... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01311... Explanation: The GetType method raised an inner exception during operation. All qualifying files are examined..
        /// </summary>
        public static string Jom_P01311Text {
            get {
                return ResourceManager.GetString("Jom_P01311Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Identify and address the cause of the inner exception..
        /// </summary>
        public static string Jom_P01312Action {
            get {
                return ResourceManager.GetString("Jom_P01312Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception has occurred getting a type set from an assembly..
        /// </summary>
        public static string Jom_P01312Cause {
            get {
                return ResourceManager.GetString("Jom_P01312Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check name argument... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01312... Explanation: The GetTypeSetFromAssembly method raised an inner exception during operation..
        /// </summary>
        public static string Jom_P01312Text {
            get {
                return ResourceManager.GetString("Jom_P01312Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Initialize the object before use or create an instance..
        /// </summary>
        public static string Jom_P01313Action {
            get {
                return ResourceManager.GetString("Jom_P01313Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An object instance has not been initialized..
        /// </summary>
        public static string Jom_P01313Cause {
            get {
                return ResourceManager.GetString("Jom_P01313Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check class... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01313... Explanation: An object must be initialized before use..
        /// </summary>
        public static string Jom_P01313Text {
            get {
                return ResourceManager.GetString("Jom_P01313Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check a valid directory has been supplied as an argument..
        /// </summary>
        public static string Jom_P01314Action {
            get {
                return ResourceManager.GetString("Jom_P01314Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception has occurred opening a directory to examine..
        /// </summary>
        public static string Jom_P01314Cause {
            get {
                return ResourceManager.GetString("Jom_P01314Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check match... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01314... Explanation: An exception has occurred during operation..
        /// </summary>
        public static string Jom_P01314Text {
            get {
                return ResourceManager.GetString("Jom_P01314Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Address the cause of the outer exception..
        /// </summary>
        public static string Jom_P01315Action {
            get {
                return ResourceManager.GetString("Jom_P01315Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An outer exception has occurred when trying to return a type from an assembly..
        /// </summary>
        public static string Jom_P01315Cause {
            get {
                return ResourceManager.GetString("Jom_P01315Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check type... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01315... Explanation: An outer exception has occurred while trying to return a type from an assembly. The plug-in object is marked as unloaded..
        /// </summary>
        public static string Jom_P01315Text {
            get {
                return ResourceManager.GetString("Jom_P01315Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Address the cause of the inner exception..
        /// </summary>
        public static string Jom_P01316Action {
            get {
                return ResourceManager.GetString("Jom_P01316Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An inner exception has occurred when trying to return a type from an assembly..
        /// </summary>
        public static string Jom_P01316Cause {
            get {
                return ResourceManager.GetString("Jom_P01316Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check type... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01316... Explanation: An inner exception has occurred while trying to return a type from an assembly. This exception type will be sought and enclosed in an outer exception..
        /// </summary>
        public static string Jom_P01316Text {
            get {
                return ResourceManager.GetString("Jom_P01316Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check a plug-in object method does not return a null or empty type set. System&apos;s assembly types have been returned..
        /// </summary>
        public static string Jom_P01317Action {
            get {
                return ResourceManager.GetString("Jom_P01317Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A plug-in object method returned a null or empty type set..
        /// </summary>
        public static string Jom_P01317Cause {
            get {
                return ResourceManager.GetString("Jom_P01317Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check type... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01317... Explanation: A plug-in object returned a null type set..
        /// </summary>
        public static string Jom_P01317Text {
            get {
                return ResourceManager.GetString("Jom_P01317Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check a plug-in object method returns a non-null assembly type set..
        /// </summary>
        public static string Jom_P01318Action {
            get {
                return ResourceManager.GetString("Jom_P01318Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A plug-in object method returned a null or empty assembly type set..
        /// </summary>
        public static string Jom_P01318Cause {
            get {
                return ResourceManager.GetString("Jom_P01318Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check type... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01318... Explanation: A plug-in object returned a null type set..
        /// </summary>
        public static string Jom_P01318Text {
            get {
                return ResourceManager.GetString("Jom_P01318Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check a non-null object has been supplied as the method argument. Address the cause of the inner exception..
        /// </summary>
        public static string Jom_P01319Action {
            get {
                return ResourceManager.GetString("Jom_P01319Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An inner exception has occurred trying to return a type from an assembly, where the type identification string is obtained from a supplied object..
        /// </summary>
        public static string Jom_P01319Cause {
            get {
                return ResourceManager.GetString("Jom_P01319Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check type... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01319... Explanation: An inner exception has occurred while trying to return the type from an assembly because there is a problem with the supplied object. This exception is enclosed in an outer exception..
        /// </summary>
        public static string Jom_P01319Text {
            get {
                return ResourceManager.GetString("Jom_P01319Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Address the cause of the inner exception..
        /// </summary>
        public static string Jom_P01320Action {
            get {
                return ResourceManager.GetString("Jom_P01320Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An inner exception has occurred trying to return a type from an assembly..
        /// </summary>
        public static string Jom_P01320Cause {
            get {
                return ResourceManager.GetString("Jom_P01320Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check type... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01320... Explanation: An inner exception has occurred while trying to create the plug-in object. This exception is enclosed in an outer exception..
        /// </summary>
        public static string Jom_P01320Text {
            get {
                return ResourceManager.GetString("Jom_P01320Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check that a plug-in object has been compiled and is accessible..
        /// </summary>
        public static string Jom_P01321Action {
            get {
                return ResourceManager.GetString("Jom_P01321Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error has occurred loading an installed plug-in object..
        /// </summary>
        public static string Jom_P01321Cause {
            get {
                return ResourceManager.GetString("Jom_P01321Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check plug-in object... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01321... Explanation: No plug-in object with name {1} could be found. Looked in directories {2}. The inner exception, if any, is given in the first line of this message above..
        /// </summary>
        public static string Jom_P01321Text {
            get {
                return ResourceManager.GetString("Jom_P01321Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check the suppliers of the assembly are known and trusted..
        /// </summary>
        public static string Jom_P01322Action {
            get {
                return ResourceManager.GetString("Jom_P01322Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An insecure assembly has been located trying to find a plug-in object..
        /// </summary>
        public static string Jom_P01322Cause {
            get {
                return ResourceManager.GetString("Jom_P01322Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check plug-in object... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01322... Explanation: An attempt has been made to access an assembly which does not identify a suitable trusted founder..
        /// </summary>
        public static string Jom_P01322Text {
            get {
                return ResourceManager.GetString("Jom_P01322Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check that the application has been installed correctly and that Identity is correctly configured..
        /// </summary>
        public static string Jom_P01323Action {
            get {
                return ResourceManager.GetString("Jom_P01323Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The singleton could not be initialized..
        /// </summary>
        public static string Jom_P01323Cause {
            get {
                return ResourceManager.GetString("Jom_P01323Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check singleton... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01323... Explanation: An inner exception occurred..
        /// </summary>
        public static string Jom_P01323Text {
            get {
                return ResourceManager.GetString("Jom_P01323Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Do not call Dispose more than once..
        /// </summary>
        public static string Jom_P01324Action {
            get {
                return ResourceManager.GetString("Jom_P01324Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The object has already been disposed of..
        /// </summary>
        public static string Jom_P01324Cause {
            get {
                return ResourceManager.GetString("Jom_P01324Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check object... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01324... Explanation: An exception has occurred operating on an object that has already been disposed..
        /// </summary>
        public static string Jom_P01324Text {
            get {
                return ResourceManager.GetString("Jom_P01324Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Locate the plug-in object that caused the error and address it and repeat the original operation..
        /// </summary>
        public static string Jom_P01325Action {
            get {
                return ResourceManager.GetString("Jom_P01325Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The serialization operation failed..
        /// </summary>
        public static string Jom_P01325Cause {
            get {
                return ResourceManager.GetString("Jom_P01325Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check plug-in object... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01325... Explanation: An inner exception has occurred. The inner exception is given in the first line. If the inner exception mentions certain assembly references then the plug-in object referencing these assemblies will have caused the error..
        /// </summary>
        public static string Jom_P01325Text {
            get {
                return ResourceManager.GetString("Jom_P01325Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check for missing error code data file(s) and ensure that the missing file(s) are installed..
        /// </summary>
        public static string Jom_P01326Action {
            get {
                return ResourceManager.GetString("Jom_P01326Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The entry in the error code file was not found..
        /// </summary>
        public static string Jom_P01326Cause {
            get {
                return ResourceManager.GetString("Jom_P01326Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check error code file... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01326... Explanation: An exception occurred trying to access an entry in an error code file..
        /// </summary>
        public static string Jom_P01326Text {
            get {
                return ResourceManager.GetString("Jom_P01326Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Change and resubmit the request..
        /// </summary>
        public static string Jom_P01327Action {
            get {
                return ResourceManager.GetString("Jom_P01327Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value must be greater than zero..
        /// </summary>
        public static string Jom_P01327Cause {
            get {
                return ResourceManager.GetString("Jom_P01327Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check amount... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01327... Explanation: An exception has occurred because the value is not allowed..
        /// </summary>
        public static string Jom_P01327Text {
            get {
                return ResourceManager.GetString("Jom_P01327Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check object argument is assignment-compatible..
        /// </summary>
        public static string Jom_P01328Action {
            get {
                return ResourceManager.GetString("Jom_P01328Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The value passed is different to the one specified..
        /// </summary>
        public static string Jom_P01328Cause {
            get {
                return ResourceManager.GetString("Jom_P01328Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check value... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01328... Explanation: An exception has occurred because the value of the key is not allowed..
        /// </summary>
        public static string Jom_P01328Text {
            get {
                return ResourceManager.GetString("Jom_P01328Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check argument is greater than zero and index is less than size..
        /// </summary>
        public static string Jom_P01329Action {
            get {
                return ResourceManager.GetString("Jom_P01329Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The index argument is not in range..
        /// </summary>
        public static string Jom_P01329Cause {
            get {
                return ResourceManager.GetString("Jom_P01329Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check index... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01329... Explanation: An exception has occurred because the method expects the index to be greater than zero and less than the size given..
        /// </summary>
        public static string Jom_P01329Text {
            get {
                return ResourceManager.GetString("Jom_P01329Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check the spelling and format of the file name..
        /// </summary>
        public static string Jom_P01332Action {
            get {
                return ResourceManager.GetString("Jom_P01332Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file name is not valid..
        /// </summary>
        public static string Jom_P01332Cause {
            get {
                return ResourceManager.GetString("Jom_P01332Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check file... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01332... Explanation: An exception has occurred because the form of the file argument is not permitted..
        /// </summary>
        public static string Jom_P01332Text {
            get {
                return ResourceManager.GetString("Jom_P01332Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check this value is the intended one. Check that the object used is an appropriate type..
        /// </summary>
        public static string Jom_P01333Action {
            get {
                return ResourceManager.GetString("Jom_P01333Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid argument value with a message..
        /// </summary>
        public static string Jom_P01333Cause {
            get {
                return ResourceManager.GetString("Jom_P01333Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check arg... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01333... Explanation: An exception has occurred because the value of the argument is not permitted. The reason will be written to the log..
        /// </summary>
        public static string Jom_P01333Text {
            get {
                return ResourceManager.GetString("Jom_P01333Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Ensure the object argument is assignment-compatible with its type..
        /// </summary>
        public static string Jom_P01334Action {
            get {
                return ResourceManager.GetString("Jom_P01334Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An invalid cast occurred..
        /// </summary>
        public static string Jom_P01334Cause {
            get {
                return ResourceManager.GetString("Jom_P01334Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check arg... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01334... Explanation: An invalid cast occurred when trying to cast the object to the type given in the error detail..
        /// </summary>
        public static string Jom_P01334Text {
            get {
                return ResourceManager.GetString("Jom_P01334Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Check the expected error code has been specified..
        /// </summary>
        public static string Jom_P01335Action {
            get {
                return ResourceManager.GetString("Jom_P01335Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid key argument..
        /// </summary>
        public static string Jom_P01335Cause {
            get {
                return ResourceManager.GetString("Jom_P01335Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check amount... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01335... Explanation: An exception has occurred because the key argument is not allowed..
        /// </summary>
        public static string Jom_P01335Text {
            get {
                return ResourceManager.GetString("Jom_P01335Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Ensure the argument supplied conforms to the specified type. Check the exception.Message property..
        /// </summary>
        public static string Jom_P01336Action {
            get {
                return ResourceManager.GetString("Jom_P01336Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A format exception has occurred. An inner exception is given in the first line of this message above..
        /// </summary>
        public static string Jom_P01336Cause {
            get {
                return ResourceManager.GetString("Jom_P01336Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check format... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01336... Explanation: An inner exception has occurred. The type of the supplied argument does not conform to the specified type. The supplied or computed argument value is recorded. The format cannot be interpreted..
        /// </summary>
        public static string Jom_P01336Text {
            get {
                return ResourceManager.GetString("Jom_P01336Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Change and resubmit the request..
        /// </summary>
        public static string Jom_P01337Action {
            get {
                return ResourceManager.GetString("Jom_P01337Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The range of arguments x2 is not permitted..
        /// </summary>
        public static string Jom_P01337Cause {
            get {
                return ResourceManager.GetString("Jom_P01337Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check interval... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01337... Explanation: An exception has occurred because the range is not allowed..
        /// </summary>
        public static string Jom_P01337Text {
            get {
                return ResourceManager.GetString("Jom_P01337Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists..
        /// </summary>
        public static string Jom_P01400Action {
            get {
                return ResourceManager.GetString("Jom_P01400Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A plug-in object method threw an exception. The inner exception and a stack trace are given in the first line of this message above..
        /// </summary>
        public static string Jom_P01400Cause {
            get {
                return ResourceManager.GetString("Jom_P01400Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01400... Explanation: The method throws an outer exception due to the default exception handling being suppressed..
        /// </summary>
        public static string Jom_P01400Text {
            get {
                return ResourceManager.GetString("Jom_P01400Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists..
        /// </summary>
        public static string Jom_P01401Action {
            get {
                return ResourceManager.GetString("Jom_P01401Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A method threw an exception. The inner exception is given in the first line of this message above..
        /// </summary>
        public static string Jom_P01401Cause {
            get {
                return ResourceManager.GetString("Jom_P01401Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01401... Explanation: An exception (of type not specified) was thrown by the method. A plug-in object method threw an outer exception. The stack trace of the inner exception is included below the inner exception..
        /// </summary>
        public static string Jom_P01401Text {
            get {
                return ResourceManager.GetString("Jom_P01401Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists..
        /// </summary>
        public static string Jom_P01402Action {
            get {
                return ResourceManager.GetString("Jom_P01402Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A method threw an exception. The inner exception and its stack trace are given in the first and final lines of this message above. The stack trace is not indented to allow it to be pasted into trace analysis tools..
        /// </summary>
        public static string Jom_P01402Cause {
            get {
                return ResourceManager.GetString("Jom_P01402Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01402... Explanation: The method threw an exception (of type given in the first and final lines of this message above). A plug-in object method threw an outer exception..
        /// </summary>
        public static string Jom_P01402Text {
            get {
                return ResourceManager.GetString("Jom_P01402Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists..
        /// </summary>
        public static string Jom_P01403Action {
            get {
                return ResourceManager.GetString("Jom_P01403Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A method threw an exception. The inner exception and a stack trace are given in the first and third lines of this message above..
        /// </summary>
        public static string Jom_P01403Cause {
            get {
                return ResourceManager.GetString("Jom_P01403Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01403... Explanation: The method threw an exception (of type given in the first and final lines of this message above). A plug-in object method threw an outer exception..
        /// </summary>
        public static string Jom_P01403Text {
            get {
                return ResourceManager.GetString("Jom_P01403Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists..
        /// </summary>
        public static string Jom_P01404Action {
            get {
                return ResourceManager.GetString("Jom_P01404Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operation {1} threw an exception in {2}. The inner exception is given in the first line of this message above..
        /// </summary>
        public static string Jom_P01404Cause {
            get {
                return ResourceManager.GetString("Jom_P01404Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01404... Explanation: The method threw an exception (of type given in the first and final lines of this message above). A method called by a plug-in object method threw an outer exception..
        /// </summary>
        public static string Jom_P01404Text {
            get {
                return ResourceManager.GetString("Jom_P01404Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists..
        /// </summary>
        public static string Jom_P01405Action {
            get {
                return ResourceManager.GetString("Jom_P01405Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operation {1} threw an exception in {2}. The inner exception is given in the first line of this message above..
        /// </summary>
        public static string Jom_P01405Cause {
            get {
                return ResourceManager.GetString("Jom_P01405Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M1/M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01405... Explanation: The method threw an exception (of type given in the first and final lines of this message above). A method called by a plug-in object method threw an outer exception..
        /// </summary>
        public static string Jom_P01405Text {
            get {
                return ResourceManager.GetString("Jom_P01405Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists..
        /// </summary>
        public static string Jom_P01406Action {
            get {
                return ResourceManager.GetString("Jom_P01406Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operation {1} threw an exception in a delegate called by {2}. The inner exception and a stack trace are given in the first and third lines of this message above..
        /// </summary>
        public static string Jom_P01406Cause {
            get {
                return ResourceManager.GetString("Jom_P01406Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01406... Explanation: The method threw an exception (either of a specific type given in the first and final lines of this message above or of a non-specific deferred type). A method called by a plug-in object method threw an outer exception (by throwing when its delegate operation state indicated an exception)..
        /// </summary>
        public static string Jom_P01406Text {
            get {
                return ResourceManager.GetString("Jom_P01406Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists.  Promise delegate state may require attention..
        /// </summary>
        public static string Jom_P01407Action {
            get {
                return ResourceManager.GetString("Jom_P01407Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A method threw an exception. An inner exception is given in the first line of this message above..
        /// </summary>
        public static string Jom_P01407Cause {
            get {
                return ResourceManager.GetString("Jom_P01407Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M1/M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01407... Explanation: The method ({1}) threw an exception when its state is Faulted. Delegate action might have faulted and set its state to indicate that..
        /// </summary>
        public static string Jom_P01407Text {
            get {
                return ResourceManager.GetString("Jom_P01407Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists. Use the ExceptionInheritedWhenChildof method for usage details..
        /// </summary>
        public static string Jom_P01408Action {
            get {
                return ResourceManager.GetString("Jom_P01408Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An operation called by the method threw an exception with the same details as this one. This message is given in the first line of this message above..
        /// </summary>
        public static string Jom_P01408Cause {
            get {
                return ResourceManager.GetString("Jom_P01408Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01408... Explanation: The method {1} may have thrown an exception. A called operation threw a mimicking inner exception. The boolean argument of the operation is {2} and this value is included below at recursion {3}..
        /// </summary>
        public static string Jom_P01408Text {
            get {
                return ResourceManager.GetString("Jom_P01408Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Address the cause of the exception..
        /// </summary>
        public static string Jom_P01409Action {
            get {
                return ResourceManager.GetString("Jom_P01409Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The method threw an exception directly..
        /// </summary>
        public static string Jom_P01409Cause {
            get {
                return ResourceManager.GetString("Jom_P01409Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Explanation: The method ({1}) itself rather than an operation it called threw an outer exception..
        /// </summary>
        public static string Jom_P01409Text {
            get {
                return ResourceManager.GetString("Jom_P01409Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Identify the cause of the exception from the message and/or inner exceptions given. Address the cause then call the operation again..
        /// </summary>
        public static string Jom_P01410Action {
            get {
                return ResourceManager.GetString("Jom_P01410Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception has occurred executing an operation. An inner exception is given in the first line of this message above..
        /// </summary>
        public static string Jom_P01410Cause {
            get {
                return ResourceManager.GetString("Jom_P01410Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check operation... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01410... Explanation: The exception of type {1} occurred when executing method {2}..
        /// </summary>
        public static string Jom_P01410Text {
            get {
                return ResourceManager.GetString("Jom_P01410Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Identify the cause of the exception from the message and/or inner exceptions given. Address the cause then call the operation again..
        /// </summary>
        public static string Jom_P01411Action {
            get {
                return ResourceManager.GetString("Jom_P01411Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception has occurred executing an operation, detected by checking that it does not throw an inner exception. See outer exception..
        /// </summary>
        public static string Jom_P01411Cause {
            get {
                return ResourceManager.GetString("Jom_P01411Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check operation... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01411... Explanation: The exception of type {1} occurred when executing method {2}..
        /// </summary>
        public static string Jom_P01411Text {
            get {
                return ResourceManager.GetString("Jom_P01411Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Address the inner exception using the action indicated below..
        /// </summary>
        public static string Jom_P01413Action {
            get {
                return ResourceManager.GetString("Jom_P01413Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An unexpected exception has occurred within the method. The inner exception and a stack trace are given in the first line of this message above..
        /// </summary>
        public static string Jom_P01413Cause {
            get {
                return ResourceManager.GetString("Jom_P01413Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01413... Explanation: An exception has occurred which will be rethrown..
        /// </summary>
        public static string Jom_P01413Text {
            get {
                return ResourceManager.GetString("Jom_P01413Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists..
        /// </summary>
        public static string Jom_P01414Action {
            get {
                return ResourceManager.GetString("Jom_P01414Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The method threw an exception (of type given in the first and final lines of this message above). A method (possibly asynchronous) called by a plug-in object method threw an inner exception..
        /// </summary>
        public static string Jom_P01414Cause {
            get {
                return ResourceManager.GetString("Jom_P01414Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01414... Explanation: The task to operate on threw an inner exception..
        /// </summary>
        public static string Jom_P01414Text {
            get {
                return ResourceManager.GetString("Jom_P01414Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists..
        /// </summary>
        public static string Jom_P01415Action {
            get {
                return ResourceManager.GetString("Jom_P01415Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The method threw an outer exception (of type given in the first and final lines of this message above). A method (possibly asynchronous) called by a plug-in object method threw an inner exception..
        /// </summary>
        public static string Jom_P01415Cause {
            get {
                return ResourceManager.GetString("Jom_P01415Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01415... Explanation: The task returning the value threw an inner exception..
        /// </summary>
        public static string Jom_P01415Text {
            get {
                return ResourceManager.GetString("Jom_P01415Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists..
        /// </summary>
        public static string Jom_P01416Action {
            get {
                return ResourceManager.GetString("Jom_P01416Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception has occurred executing an operation. An inner exception is given in the first line of this message above..
        /// </summary>
        public static string Jom_P01416Cause {
            get {
                return ResourceManager.GetString("Jom_P01416Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01416... Explanation: The management of the exception of type {1} previously logged in {2} at {4} in {3} has thrown an outer exception..
        /// </summary>
        public static string Jom_P01416Text {
            get {
                return ResourceManager.GetString("Jom_P01416Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log..
        /// </summary>
        public static string Jom_P01417Action {
            get {
                return ResourceManager.GetString("Jom_P01417Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception has occurred handling a previously thrown exception. An inner exception is given in the first line of this message above..
        /// </summary>
        public static string Jom_P01417Cause {
            get {
                return ResourceManager.GetString("Jom_P01417Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01417... Explanation: The throwing of exception at a later time has failed: see inner exception of {1}. The exception was thrown by the method {3}. The outer exception is of type {2} and occurred when trying to execute {4}..
        /// </summary>
        public static string Jom_P01417Text {
            get {
                return ResourceManager.GetString("Jom_P01417Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists..
        /// </summary>
        public static string Jom_P01418Action {
            get {
                return ResourceManager.GetString("Jom_P01418Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The method threw an outer exception (of type given in the first and final lines of this message above). A method (possibly asynchronous) called by a plug-in object method threw an inner exception..
        /// </summary>
        public static string Jom_P01418Cause {
            get {
                return ResourceManager.GetString("Jom_P01418Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01418... Explanation: Operation threw an inner exception when its task was Faulted..
        /// </summary>
        public static string Jom_P01418Text {
            get {
                return ResourceManager.GetString("Jom_P01418Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists..
        /// </summary>
        public static string Jom_P01419Action {
            get {
                return ResourceManager.GetString("Jom_P01419Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The method threw an exception (of type given in the first and final lines of this message above) with an attached inner exception that is also of the given outer type..
        /// </summary>
        public static string Jom_P01419Cause {
            get {
                return ResourceManager.GetString("Jom_P01419Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01419... Explanation: Operation threw an inner exception of a type previously thrown..
        /// </summary>
        public static string Jom_P01419Text {
            get {
                return ResourceManager.GetString("Jom_P01419Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Ensure the assembly indicated is available and then call the operation again. The assembly may be once attached via an inner exception..
        /// </summary>
        public static string Jom_P01420Action {
            get {
                return ResourceManager.GetString("Jom_P01420Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A plug-in object method threw an exception. The inner exception and a stack trace are given in the first line of this message above..
        /// </summary>
        public static string Jom_P01420Cause {
            get {
                return ResourceManager.GetString("Jom_P01420Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01420... Explanation: A plug-in object method ({1}) threw an outer exception due to the default exception handling being suppressed. The referenced assembly {2} was not found..
        /// </summary>
        public static string Jom_P01420Text {
            get {
                return ResourceManager.GetString("Jom_P01420Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists..
        /// </summary>
        public static string Jom_P01422Action {
            get {
                return ResourceManager.GetString("Jom_P01422Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The method threw an exception (of type given in the first and final lines of this message above). A plug-in object method threw an inner exception..
        /// </summary>
        public static string Jom_P01422Cause {
            get {
                return ResourceManager.GetString("Jom_P01422Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01422... Explanation: The method ({1}) threw an exception when its source task is Canceled..
        /// </summary>
        public static string Jom_P01422Text {
            get {
                return ResourceManager.GetString("Jom_P01422Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists..
        /// </summary>
        public static string Jom_P01423Action {
            get {
                return ResourceManager.GetString("Jom_P01423Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The method threw an exception (of type given in the first and final lines of this message above). A plug-in object method threw an inner exception..
        /// </summary>
        public static string Jom_P01423Cause {
            get {
                return ResourceManager.GetString("Jom_P01423Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01423... Explanation: The method ({1}) threw an exception when its operation task is null..
        /// </summary>
        public static string Jom_P01423Text {
            get {
                return ResourceManager.GetString("Jom_P01423Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists..
        /// </summary>
        public static string Jom_P01424Action {
            get {
                return ResourceManager.GetString("Jom_P01424Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception has occurred executing an operation. An inner exception is given in the first line of this message above..
        /// </summary>
        public static string Jom_P01424Cause {
            get {
                return ResourceManager.GetString("Jom_P01424Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01424... Explanation: The called method ({1}) called by plug-in object ({2}) threw an exception. A Cancel or other OperationCanceledException-derived exception might have been raised..
        /// </summary>
        public static string Jom_P01424Text {
            get {
                return ResourceManager.GetString("Jom_P01424Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or ensure the required resource exists..
        /// </summary>
        public static string Jom_P01426Action {
            get {
                return ResourceManager.GetString("Jom_P01426Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The method threw an exception (of type given in the first and final lines of this message above). A plug-in object method threw an inner exception. The facility of a Cancel&amp;rdquo; operation is assumed..
        /// </summary>
        public static string Jom_P01426Cause {
            get {
                return ResourceManager.GetString("Jom_P01426Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01426... Explanation: The method ({1}) may be throwing an exception at a OperationCancelledException starting point. The cancellation token source is {2} and the cancellation token is {3}..
        /// </summary>
        public static string Jom_P01426Text {
            get {
                return ResourceManager.GetString("Jom_P01426Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Attend to the inner exception recorded in the log or use a plug-in registry with no missing entries. Ensure the plug-in object identified in the log may be instantiated..
        /// </summary>
        public static string Jom_P01427Action {
            get {
                return ResourceManager.GetString("Jom_P01427Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The method threw an exception (of type given in the first and final lines of this message above). A plug-in object constructor threw an inner exception..
        /// </summary>
        public static string Jom_P01427Cause {
            get {
                return ResourceManager.GetString("Jom_P01427Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01427... Explanation: The method ({1}) has been assumed to create a plug-in object with name {2}. If not and the type name does not correspond to a plug-in in a registry with no missing entries (indicated below) then the plug-in object later identified in the log is spuriously missing. The registry named is {3}..
        /// </summary>
        public static string Jom_P01427Text {
            get {
                return ResourceManager.GetString("Jom_P01427Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: The Control.Handle or Handle2 property may have been accessed too soon..
        /// </summary>
        public static string Jom_P01429Action {
            get {
                return ResourceManager.GetString("Jom_P01429Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A method threw an exception. An inner exception is given in the first line of this message above..
        /// </summary>
        public static string Jom_P01429Cause {
            get {
                return ResourceManager.GetString("Jom_P01429Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01429... Explanation: The method ({1}) threw an exception when trying to create a control handle..
        /// </summary>
        public static string Jom_P01429Text {
            get {
                return ResourceManager.GetString("Jom_P01429Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Redefine the controller class with a more loosely specified ProvidedTo in the Exception plug-in&apos;s registry. Ensure that the assembly in which the controller class is defined is accessible..
        /// </summary>
        public static string Jom_P01430Action {
            get {
                return ResourceManager.GetString("Jom_P01430Action", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A method threw an exception. An inner exception is given in the first line of this message above..
        /// </summary>
        public static string Jom_P01430Cause {
            get {
                return ResourceManager.GetString("Jom_P01430Cause", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check inner exception... Support Level: Critical. Suggested Shift: M2. Implicated Packages: joom_../common. Log Channel: . Event Key: Jom_P01430... Explanation: An exception occurred when calling the method ({1}) because the provider type could not be found for the provider {2}..
        /// </summary>
        public static string Jom_P01430Text {
            get {
                return ResourceManager.GetString("Jom_P01430Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///Action: Define this exception key in the registry used by the Exception plug-in..
        /// </summary>
        public static string Jom_P01431Action {
            get {
                return ResourceManager.GetString("Jom_P01431Action", resourceCulture);
            }
        }
    }
}
