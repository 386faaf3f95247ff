/*
 * Value type identifying an object by class id and instance id, optionally extended by a parent
 * class id, sublevel and sub id for sub-objects. Class ids are cut to their low 24 bits on every
 * write path. Equality and ordering compare all five fields, while the hash uses only the first
 * two. ToString and TryParse share the dotted text form, with two parts for plain ids and five
 * when a parent class is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace SelroVel.Joob
{
    [Serializable]
    public struct ObjectId : IEquatable<ObjectId>, IComparable<ObjectId>, IEqualityComparer<ObjectId>
    {
        /// <summary>
        /// All fields are zero, so it equals default(ObjectId) and IsNullObjectId returns true for
        /// it.
        /// </summary>
        public static readonly ObjectId NullId = new ObjectId(0U, 0UL);

        /// <summary>
        /// Holds at most 24 bits: the ClassId setter and both constructors mask with 0xFFFFFF, e.g.
        /// 16777217 is stored as 1.
        /// </summary>
        private uint _classId;
        private ulong _instanceId;
        private uint _parentClassId;
        private byte _sublevel;
        private ushort _subId;

        public uint ClassId
        {
            get
            {
                return _classId;
            }
            set
            {
                _classId = value & 0xFFFFFF;
            }
        }

        public int ClassNumber
        {
            get
            {
                // Keeps the low 22 bits (4194303 is 2^22 - 1), dropping bits 22 and 23 that
                // IsTransient tests; e.g. ClassId 0x400005 gives ClassNumber 5.
                return (int)(_classId) & 4194303;
            }
        }

        public ulong InstanceId
        {
            get
            {
                return _instanceId;
            }
            set
            {
                _instanceId = value;
            }
        }

        public uint ParentClassId
        {
            get
            {
                return _parentClassId;
            }
            set
            {
                _parentClassId = value & 0xFFFFFF;
            }
        }

        public int ParentClassNumber
        {
            get
            {
                // Same 22-bit cut as ClassNumber, applied to the parent class id.
                return (int)(_parentClassId) & 4194303;
            }
        }

        public byte Sublevel
        {
            get
            {
                return _sublevel;
            }
            set
            {
                _sublevel = value;
            }
        }

        public ushort SubId
        {
            get
            {
                return _subId;
            }
            set
            {
                _subId = value;
            }
        }

        public override string ToString()
        {
            // Only ParentClassId decides the form: an id with ParentClassId 0 prints as two parts
            // even if Sublevel or SubId are set, so parsing that text back gives them as 0.
            if (ParentClassId == 0U)
            {
                return string.Format(CultureInfo.CurrentCulture, "{0}.{1}", ClassId, InstanceId);
            }
            return string.Format(CultureInfo.CurrentCulture, "{0}.{1}.{2}.{3}.{4}", ClassId, InstanceId, ParentClassId, Sublevel, SubId);
        }

        public bool IsNullObjectId()
        {
            // Same result as comparing with NullId via ==, since both check all five fields.
            return ClassId == 0U
                  && InstanceId == 0UL
                  && ParentClassId == 0U
                  && Sublevel == 0
                  && SubId == 0;
        }

        /// <summary>
        /// Mutates the struct in place; called on a copy, such as a value read from a property or a
        /// readonly field, it clears only that copy.
        /// </summary>
        public void SetNullObjectId()
        {
            ClassId = 0U;
            InstanceId = 0UL;
            ParentClassId = 0U;
            Sublevel = 0;
            SubId = 0;
        }

        public bool IsSubObject()
        {
            // Sublevel and SubId play no part; an id with ClassId 7, InstanceId 3, ParentClassId 2
            // and both sub fields 0 still counts as a sub-object.
            return ClassId > 0U
                  && InstanceId > 0UL
                  && ParentClassId > 0U;
        }

        public bool IsTransient
        {
            get
            {
                // 12582912 is 0xC00000, bits 22 and 23 of the 24-bit class id; either bit set
                // makes the id transient.
                const uint ccTransientClassMask = 12582912U;
                return (ClassId
                        & ccTransientClassMask) > 0U;
            }
        }

        /// <summary>
        /// Chaining to this() zeroes every field first, so the parent class id, sublevel and sub id
        /// start at 0.
        /// </summary>
        public ObjectId(uint classId, ulong instId) :
            this()
        {
            _classId = classId & 0xFFFFFF;
            _instanceId = instId;
        }

        public ObjectId(uint classId, ulong instId, uint parClassId, byte sublevel, ushort subId) :
            this()
        {
            _classId = classId & 0xFFFFFF;
            _instanceId = instId;
            _parentClassId = parClassId & 0xFFFFFF;
            _sublevel = sublevel;
            _subId = subId;
        }

        public static bool TryParse(string value, out ObjectId result)
        {
            // Take a shortcut if value is null or empty...
            result = NullId;
            // Null, empty or whitespace-only input fails at once, leaving result as NullId.
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }
            var vals = value.Split('.');
            // Any part count other than 2 or 5 fails, e.g. "1.2.3", or "1.2." whose trailing dot
            // adds an empty third part.
            var l = vals.Length;

            // l must be either 2 or 5
            if ((l == 2)
                || (l == 5))
            {
                // convert and check first two non-optional values
                uint i1;
                ulong i2;
                // Rejects negatives and values above uint.MaxValue, but does not check the 24-bit
                // range; the constructor masks instead, so "16777217.5" yields ClassId 1.
                bool success = uint.TryParse(vals[0], out i1);
                if (!(success))
                {
                    return false;
                }

                success = ulong.TryParse(vals[1], out i2);
                if (!(success))
                {
                    return false;
                }

                if (l == 5)
                {
                    uint i3;
                    byte i4;
                    ushort i5;

                    success = uint.TryParse(vals[2], out i3);
                    if (!(success))
                    {
                        return false;
                    }
                    // A sublevel over 255, such as "300", makes the byte parse fail and the whole
                    // call return false with result still NullId.
                    success = byte.TryParse(vals[3], out i4);
                    if (!(success))
                    {
                        return false;
                    }
                    success = ushort.TryParse(vals[4], out i5);
                    if (!(success))
                    {
                        return false;
                    }

                    // all values have been successfully converted.
                    result = new ObjectId(i1, i2, i3, i4, i5);
                }
                else
                {
                    result = new ObjectId(i1, i2);
                }
                return true;
            }
            return false;
        }

        public static bool operator ==(ObjectId leftValue, ObjectId rightValue)
        {
            return leftValue.ClassId == rightValue.ClassId
                   && leftValue.InstanceId == rightValue.InstanceId
                   && leftValue.ParentClassId == rightValue.ParentClassId
                   && leftValue.Sublevel == rightValue.Sublevel
                   && leftValue.SubId == rightValue.SubId;
        }

        public static bool operator !=(ObjectId leftValue, ObjectId rightValue)
        {
            return !(leftValue == rightValue);
        }

        public override int GetHashCode()
        {
            // Mixes only ClassId and InstanceId: ClassId times 33, XOR InstanceId, cut to int;
            // e.g. ClassId 2 and InstanceId 1 give 66 ^ 1 = 67. The 24-bit mask keeps the shift
            // within uint. Ids differing only in the sub-object fields share a hash but still
            // compare unequal.
            return (int)(((ClassId << 5) + ClassId)
                                                    ^ InstanceId);
        }

        public override bool Equals(object obj)
        {
            // A boxed value of another type, or null, is unequal.
            if (!(obj is ObjectId))
            {
                return false;
            }
            return Equals((ObjectId)obj);
        }

        public bool Equals(ObjectId value)
        {
            return this == value;
        }

        /// <summary>
        /// The explicit implementation lets any ObjectId value, for example NullId, be handed to a
        /// dictionary or set as its comparer; the instance itself is ignored and only the two
        /// arguments count.
        /// </summary>
        bool IEqualityComparer<ObjectId>.Equals(ObjectId lhs, ObjectId rhs)
        {
            return lhs.Equals(rhs);
        }

        int IEqualityComparer<ObjectId>.GetHashCode(ObjectId obj)
        {
            return obj.GetHashCode();
        }

        /// <summary>
        /// Compares field by field in declaration order; the first field that differs decides. Only
        /// equal ids return 0.
        /// </summary>
        int IComparable<ObjectId>.CompareTo(ObjectId other)
        {
            // As an explicit implementation this is reached only through IComparable<ObjectId>, as
            // Comparer<ObjectId>.Default does; a plain id.CompareTo(x) does not compile.
            if (Equals(other))
            {
                return 0;
            }
            // E.g. 5.1 sorts before 5.2, and 5.2 before 6.1, whatever the later fields hold.
            if (ClassId != other.ClassId ? ClassId < other.ClassId
                : InstanceId != other.InstanceId ? InstanceId < other.InstanceId
                : ParentClassId != other.ParentClassId ? ParentClassId < other.ParentClassId
                : Sublevel != other.Sublevel ? Sublevel < other.Sublevel
                : SubId < other.SubId)
            {
                return -1;
            }
            return 1;
        }

        bool IEquatable<ObjectId>.Equals(ObjectId other)
        {
            return Equals(other);
        }
    }
}
