/*
 * Describes an index key as a property descriptor with sort settings (case sensitivity, direction,
 * sort order) and an optional path of properties that leads to the keyed property. Keys built from
 * server metadata take these settings from a MetadataKey; others take them as arguments. The path
 * is joined into dotted names that tell keys apart and decide whether two keys match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;

namespace SelroVel.Joob.Internals;

internal class KeyDesc : PropertyDesc
{
    public ClassDesc PropDescOwner { get; set; }
    public bool CaseInsensitive { get => _caseInsensitive; set => _caseInsensitive = value; }
    public bool Descending { get => _descending; set => _descending = value; }
    public List<PropertyDesc> Keypath { get => _keypath; set => _keypath = value; }
    public int SortOrder { get => _sortOrder; set => _sortOrder = value; }

    internal KeyDesc(ClassDesc owner, string jomKeyName, Type joobKeyType, MetadataKey mdk)
        : base(owner, jomKeyName, joobKeyType, mdk.key)
    {
        // The metadata flags are numeric; any nonzero value counts as true.
        _caseInsensitive = mdk.caseInsensitive != 0;
        _descending = mdk.descending != 0;
        _sortOrder = (int)mdk.sortOrder;
    }

    internal KeyDesc(ClassDesc owner, string jomKeyName, Type joobKeyType,
        bool caseInsensitive, bool descending, int sortOrder)
        : base(owner, jomKeyName, joobKeyType)
    {
        _caseInsensitive = caseInsensitive;
        _descending = descending;
        _sortOrder = sortOrder;
    }

    public string KeypathString()
    {
        if (_keypath == null)
        {
            return string.Empty;
        }
        StringBuilder key = new();

        // Segments are joined with dots, so a path of customer then address yields
        // "customer.address".
        foreach (PropertyDesc segment in _keypath)
        {
            _ = key.Append(
                string.Format
                (
                    CultureInfo.InvariantCulture,
                    "{0}{1}",
                    key.Length > 0 ? "." : string.Empty, segment.PropertyName
                )
            );
        }
        return key.ToString();
    }

    // Include keypath in the name so that keys lists of different key paths are not merged
    public string KeyName()
    {
        if (_keypath == null)
        {
            return PropertyName;
        }

        // A null path yields just the property name. The path "customer.address" on property city
        // yields "customer.address.city". An empty, non-null list yields ".city".
        return KeypathString() + "." + PropertyName;
    }

    public bool CompatibleWith(KeyDesc otherKeyDesc)
    {
        // Adds the sort settings to the base checks on CLR type code, length, precision and scale.
        return base.CompatibleWith(otherKeyDesc) &&
               _sortOrder == otherKeyDesc._sortOrder &&
               _descending == otherKeyDesc._descending &&
               _caseInsensitive == otherKeyDesc._caseInsensitive;
    }
    public bool CompatibleWith(KeyDesc otherKeyDesc, string keyPath)
    {
        // A key with a null path matches only an empty keyPath string, because KeypathString
        // returns "" and not null.
        return CompatibleWith(otherKeyDesc) && keyPath == KeypathString();
    }
    private bool _caseInsensitive;
    private bool _descending;
    private int _sortOrder;
    private List<PropertyDesc> _keypath;
}
