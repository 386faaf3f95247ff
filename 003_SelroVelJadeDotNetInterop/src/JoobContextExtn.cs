using SelroVel.Joob;
using System;
using SelroVel.Joob.Client;

namespace SelroVel.Jade.DotNetInterop
{
    public static class JoobContextExtn
    {
        /// <summary>
        /// Retrieves a structure containing the common system variable objects for the current execution.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public static SystemVariables GetSystemVariables(this JoobContext context)
        {
            // The locals start at default because passing them by ref requires definite
            // assignment.
            SelroVel.Joob.Interop.DskObjectId
                globalOid = default, systemOid = default, appOid = default, rootSchemaOid = default,
                currentSchemaOid = default, processOid = default, nodeOid = default, sessionOid = default;

            // All eight arguments share one type, so only their position ties each to its meaning:
            // global, app, root schema, current schema, system, node, process, session. The
            // constructor below takes them in the same order. Swapping two of them still compiles
            // and silently mislabels the ids.
            context.ProcessAgent.GetExecInstances(ref globalOid, ref appOid, ref rootSchemaOid, ref currentSchemaOid, ref systemOid, ref nodeOid, ref processOid, ref sessionOid);

            return new SystemVariables((ObjectId)globalOid, (ObjectId)appOid, (ObjectId)rootSchemaOid, (ObjectId)currentSchemaOid, (ObjectId)systemOid, (ObjectId)nodeOid, (ObjectId)processOid, (ObjectId)sessionOid);
        }

        /// <summary>
        /// Registers the specified event handler as a notification event handler to receive notifications of the
        /// specifed object being created, updated or deleted.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public static void RegisterNotificationHandler(this JoobContext self, JoobObject target, NotificationEventType eventNo, EventHandler<NotificationEventArgs> handler)
        {
            // The enum is cast to int for the context's own overload. This extension only adds the
            // typed signature.
            self.RegisterNotificationHandler(target, (int)eventNo, handler);
        }

        /// <summary>
        /// Unregisters notification event handling.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public static void UnregisterNotificationHandler(this JoobContext self, JoobObject target, NotificationEventType eventNo, EventHandler<NotificationEventArgs> handler)
        {
            // Casts the enum to int in the same way as the registration above.
            self.UnregisterNotificationHandler(target, (int)eventNo, handler);
        }
    }
}
