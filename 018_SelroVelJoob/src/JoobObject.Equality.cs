/*
 * Gives JoobObject value equality. Two wrappers are equal when they carry the same ObjectId over
 * connections that compare equal, even if they are different instances. GetHashCode uses ObjectId
 * alone, which stays consistent because equal objects share their ObjectId. Edition reads the
 * object's edition by message.
 */
using SelroVel.Joob.Exceptions;
using SelroVel.Joob.Interop;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Permissions;

namespace SelroVel.Joob
{
    public partial class JoobObject
    {
        /// <summary>
        /// Sends the "edition" message on each read; Identity embeds this value for non-transient
        /// objects.
        /// </summary>
        public int Edition
        {
            get
            {
                return SendMsgInteger("edition");
            }
        }

        #region Object overrides

        public override int GetHashCode()
        {
            return this.ObjectId.GetHashCode();
        }

        /// <summary>
        /// Any argument that is not a JoobObject becomes null through the as cast and so compares
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return this.Equals(obj as JoobObject);
        }

        #endregion

        #region IEquatable<JoobObject> Members

        public bool Equals(JoobObject other)
        {
            if (other == null)
            {
                return false;
            }
            // The id and the connection must both match, so the same id reached through
            // connections that do not compare equal is unequal.
            return ObjectId.Equals(other.ObjectId) && _connection.Equals(other._connection);
        }

        #endregion

        /// <summary>
        /// The reference check comes first, so two null operands are equal, while exactly one null
        /// operand is unequal. Two non-null operands get the same test as Equals.
        /// </summary>
        public static bool operator ==(JoobObject leftValue, JoobObject rightValue)
        {
            if (ReferenceEquals(leftValue, rightValue))
            {
                return true;
            }
            else
            {
                if (ReferenceEquals(leftValue, null) || ReferenceEquals(rightValue, null))
                {
                    return false;
                }
                else
                {
                    return leftValue.ObjectId == rightValue.ObjectId && leftValue._connection.Equals(rightValue._connection);
                }
            }
        }

        public static bool operator !=(JoobObject leftValue, JoobObject rightValue)
        {
            return !(leftValue == rightValue);
        }

    }
}
