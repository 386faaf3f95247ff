using System;
using System.ComponentModel;
using SelroVel.Joob;

namespace SelroVel.Jade.DotNetInterop
{
    /// <summary>
    /// Specifies whether or not the parameter is used on an input or on an output.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum Usage : byte
    {
        /// <summary>
        /// Input - as defined in Jade.
        /// </summary>
        Constant = 0,        // Jade InputVal

        /// <summary>
        /// Input - as defined in Jade.
        /// </summary>
        Input = 1,

        /// <summary>
        /// In/Out - as defined in Jade.
        /// </summary>
        IO = 2,

        /// <summary>
        /// Output - as defined in Jade.
        /// </summary>
        Output = 3,        // Jade ReturnVal

        /// <summary>
        /// Indicates that the output of the parameter is dependent on some other parameters.  Used for dependency checking.
        /// </summary>
        Key = 4
    }

    public static class JoobObjectExtn
    {
        /// <summary>
        /// Send a message to a Jade object.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void SendMessage(this JoobObject joobObj, MethodMetadata metadata, JadeParam returnParam, params JadeParam[] parameters)
        {
            // With no parameters, null is passed rather than an empty array. A null array passed
            // explicitly throws NullReferenceException on Length.
            SelroVel.Joob.Interop.JadeParam[] jparams = null;
            if (parameters.Length != 0)
            {
                jparams = new SelroVel.Joob.Interop.JadeParam[parameters.Length];
                // Each element is the wrapper's own interop object, not a copy. After the call,
                // each wrapper's Value therefore reads whatever the call left in that object. A
                // null element throws NullReferenceException here.
                for (int i = 0; i < parameters.Length; i++)
                    jparams[i] = parameters[i].jParam;
            }

            // A null returnParam is passed on as null.
            joobObj.SendMsg(metadata, returnParam == null ? null : returnParam.jParam, jparams);
        }

        /// <summary>
        /// Send a message to a Jade type.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static void SendTypeMessage(uint typeNumber, MethodMetadata metadata, JadeParam returnParam, params JadeParam[] parameters)
        {
            // The same conversion as in SendMessage: null for no parameters, and the wrappers' own
            // interop objects otherwise.
            SelroVel.Joob.Interop.JadeParam[] jparams = null;
            if (parameters.Length != 0)
            {
                jparams = new SelroVel.Joob.Interop.JadeParam[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                    jparams[i] = parameters[i].jParam;
            }

            // A static call with no receiving object. The target type is named only by typeNumber.
            JoobObject.SendTypeMsg(typeNumber, metadata, returnParam == null ? null : returnParam.jParam, jparams);
        }

        /// <summary>
        /// Converts an array of JadeParam objects to an array of objects.
        /// </summary>
        public static Object[] ConvertJadeParams(params JadeParam[] parameters)
        {
            // Returns null, not an empty array, when no parameters are given. Each element is the
            // interop parameter object itself, not its Value.
            object[] jparams = null;
            if (parameters.Length != 0)
            {
                jparams = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                    jparams[i] = parameters[i].jParam;
            }

            return jparams;
        }
    }

    /// <summary>
    /// The values are cast to int and passed to the context unchanged, so renumbering a member
    /// changes the event it registers for.
    /// </summary>
    public enum NotificationEventType
    {
        JomUpdate = 3,
        JomCreate = 4,
        JomDelete = 6,
        JomAny = 0,  // Used to listen to any event type.  Note this is not the same as the JOM_XX_ANY constants used for persistentNewHandler, persistentUpdateHandler and persistentDeleteHandler
        UserBase = 16
    }
}
