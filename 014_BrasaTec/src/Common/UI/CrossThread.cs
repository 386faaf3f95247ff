/*
 * Sets a named property on a WinForms control from any thread, marshalling the call to the
 * control's own thread when needed.
 */
using System.Windows.Forms;

namespace BrasaTec.Common.UI
{
    public static class CrossThread
    {
        private delegate void SetControlValueCallback(Control oControl, string propName, object propValue);

        /// <summary>
        /// set the value of a control assigned to a different thread to its creator
        /// </summary>
        public static void SetControlPropertyValue(Control oControl, string propName, object propValue)
        {
            try
            {
                if (oControl.InvokeRequired)
                {
                    var d = new SetControlValueCallback(SetControlPropertyValue);
                    // Invoke runs this same method synchronously on the control's thread, where
                    // InvokeRequired is false.
                    oControl.Invoke(d, new[] { oControl, propName, propValue });
                }
                else
                {
                    // Public properties are matched by exact, case-sensitive name; an unknown name
                    // changes nothing, and the catch swallows any failure, such as a value of the
                    // wrong type.
                    foreach (var prop in oControl.GetType().GetProperties())
                    {
                        if (prop.Name == propName)
                        {
                            prop.SetValue(oControl, propValue, null);
                        }
                    }
                }
            }
            catch
            {
                //do nothing
            }
        }
    }
}
