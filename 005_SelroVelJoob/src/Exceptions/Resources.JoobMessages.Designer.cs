namespace SelroVel.Joob.Exceptions;

using System.Resources;

public partial class Resources {
    
    public static string Joob_DynaDictV0_Unable_to_decode_object_id {
        get {
            return ResourceManager.GetString("Joob_DynaDictV0_Unable_to_decode_object_id", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV0_Unable_to_find_instance_of_class {
        get {
            return ResourceManager.GetString("Joob_DynaDictV0_Unable_to_find_instance_of_class", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_case_insensitive {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_case_insensitive", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_classNumber {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_classNumber", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_descending {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_descending", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_duplicates_allowed {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_duplicates_allowed", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_featureNumber {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_featureNumber", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_for_external_key {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_for_external_key", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_format_mismatch {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_format_mismatch", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_interfaces_not_supported {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_interfaces_not_supported", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_key_number {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_key_number", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_length {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_length", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_length_mismatch {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_length_mismatch", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_precision {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_precision", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_precision_mismatch {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_precision_mismatch", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_scale_factor {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_scale_factor", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_scale_factor_mismatch {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_scale_factor_mismatch", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_sort_order {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_sort_order", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_string_for_membership_class {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_string_for_membership_class", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_string_not_MemberKey_or_ExternalKey {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_string_not_MemberKey_or_ExternalKey", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_string_unexpected_token {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_string_unexpected_token", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_unknown_class {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_unknown_class", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Bad_format_unknown_property {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Bad_format_unknown_property", resourceCulture);
        }
    }
    
    public static string Joob_DynaDictV1_Unable_to_find_instance_of_class {
        get {
            return ResourceManager.GetString("Joob_DynaDictV1_Unable_to_find_instance_of_class", resourceCulture);
        }
    }
    
    public static string Joob_GeneralObjectIdNull {
        get {
            return ResourceManager.GetString("Joob_GeneralObjectIdNull", resourceCulture);
        }
    }
    
    public static string Joob_GeneralWantGot {
        get {
            return ResourceManager.GetString("Joob_GeneralWantGot", resourceCulture);
        }
    }
    
    public static string Joob_GetProcessAgentTimedOut {
        get {
            return ResourceManager.GetString("Joob_GetProcessAgentTimedOut", resourceCulture);
        }
    }
    
    public static string Joob_InvalidNode {
        get {
            return ResourceManager.GetString("Joob_InvalidNode", resourceCulture);
        }
    }
    
    public static string Joob_JOMBeginClassNotificationFailed {
        get {
            return ResourceManager.GetString("Joob_JOMBeginClassNotificationFailed", resourceCulture);
        }
    }
    
    public static string Joob_JOMBinaryArrayOverflow {
        get {
            return ResourceManager.GetString("Joob_JOMBinaryArrayOverflow", resourceCulture);
        }
    }
    
    public static string Joob_JOMDetermineClassNumber {
        get {
            return ResourceManager.GetString("Joob_JOMDetermineClassNumber", resourceCulture);
        }
    }
    
    public static string Joob_JOMEndClassNotificationFailed {
        get {
            return ResourceManager.GetString("Joob_JOMEndClassNotificationFailed", resourceCulture);
        }
    }
    
    public static string Joob_JOMEndNotificationForSubscriberFailed {
        get {
            return ResourceManager.GetString("Joob_JOMEndNotificationForSubscriberFailed", resourceCulture);
        }
    }
    
    public static string Joob_JOMErrorItem {
        get {
            return ResourceManager.GetString("Joob_JOMErrorItem", resourceCulture);
        }
    }
    
    public static string Joob_JOMErrorObject {
        get {
            return ResourceManager.GetString("Joob_JOMErrorObject", resourceCulture);
        }
    }
    
    public static string Joob_JOMExceptionCodeOnly {
        get {
            return ResourceManager.GetString("Joob_JOMExceptionCodeOnly", resourceCulture);
        }
    }
    
    public static string Joob_JOMExceptionCodeWithErrorText {
        get {
            return ResourceManager.GetString("Joob_JOMExceptionCodeWithErrorText", resourceCulture);
        }
    }
    
    public static string Joob_JOMExceptionOccurred {
        get {
            return ResourceManager.GetString("Joob_JOMExceptionOccurred", resourceCulture);
        }
    }
    
    public static string Joob_JOMExtendedText {
        get {
            return ResourceManager.GetString("Joob_JOMExtendedText", resourceCulture);
        }
    }
    
    public static string Joob_JOMHugeStringArrayOverflow {
        get {
            return ResourceManager.GetString("Joob_JOMHugeStringArrayOverflow", resourceCulture);
        }
    }
    
    public static string Joob_JOMJadMsgs {
        get {
            return ResourceManager.GetString("Joob_JOMJadMsgs", resourceCulture);
        }
    }
    
    public static string Joob_JOMMethodCallFailed {
        get {
            return ResourceManager.GetString("Joob_JOMMethodCallFailed", resourceCulture);
        }
    }
    
    public static string Joob_JOMStringArrayOverflow {
        get {
            return ResourceManager.GetString("Joob_JOMStringArrayOverflow", resourceCulture);
        }
    }
    
    public static string Joob_JOMStringUtf8ArrayOverflow {
        get {
            return ResourceManager.GetString("Joob_JOMStringUtf8ArrayOverflow", resourceCulture);
        }
    }
    
    public static string Joob_MdoDimensionsDoNotMatch {
        get {
            return ResourceManager.GetString("Joob_MdoDimensionsDoNotMatch", resourceCulture);
        }
    }
    
    public static string Joob_MethodDescKeyExepectingType {
        get {
            return ResourceManager.GetString("Joob_MethodDescKeyExepectingType", resourceCulture);
        }
    }
    
    public static string Joob_MissingConnectionString {
        get {
            return ResourceManager.GetString("Joob_MissingConnectionString", resourceCulture);
        }
    }
    
    public static string Joob_NativeDllAccessDenied {
        get {
            return ResourceManager.GetString("Joob_NativeDllAccessDenied", resourceCulture);
        }
    }
    
    public static string Joob_NativeDllCharacterSetMismatch {
        get {
            return ResourceManager.GetString("Joob_NativeDllCharacterSetMismatch", resourceCulture);
        }
    }
    
    public static string Joob_NativeDllIncompatible {
        get {
            return ResourceManager.GetString("Joob_NativeDllIncompatible", resourceCulture);
        }
    }
    
    public static string Joob_NativeDllInvalidFormat {
        get {
            return ResourceManager.GetString("Joob_NativeDllInvalidFormat", resourceCulture);
        }
    }
    
    public static string Joob_NativeDllLoadLibraryFailure {
        get {
            return ResourceManager.GetString("Joob_NativeDllLoadLibraryFailure", resourceCulture);
        }
    }
    
    public static string Joob_NativeDllNotFound {
        get {
            return ResourceManager.GetString("Joob_NativeDllNotFound", resourceCulture);
        }
    }
    
    public static string Joob_NativeDllPointerSizeMismatch {
        get {
            return ResourceManager.GetString("Joob_NativeDllPointerSizeMismatch", resourceCulture);
        }
    }
    
    public static string Joob_NativeDllProductMismatch {
        get {
            return ResourceManager.GetString("Joob_NativeDllProductMismatch", resourceCulture);
        }
    }
    
    public static string Joob_NativeDllVersionMismatch {
        get {
            return ResourceManager.GetString("Joob_NativeDllVersionMismatch", resourceCulture);
        }
    }
    
    public static string Joob_NodeAgentMetadataLoad {
        get {
            return ResourceManager.GetString("Joob_NodeAgentMetadataLoad", resourceCulture);
        }
    }
    
    public static string Joob_NodeAgentMetadataLoadSubClasses {
        get {
            return ResourceManager.GetString("Joob_NodeAgentMetadataLoadSubClasses", resourceCulture);
        }
    }
    
    public static string Joob_NodeAgentOrderFinializing {
        get {
            return ResourceManager.GetString("Joob_NodeAgentOrderFinializing", resourceCulture);
        }
    }
    
    public static string Joob_NodeAgentUndeterminedTypeClassId {
        get {
            return ResourceManager.GetString("Joob_NodeAgentUndeterminedTypeClassId", resourceCulture);
        }
    }
    
    public static string Joob_NodeAgentUnknownTypeClassId {
        get {
            return ResourceManager.GetString("Joob_NodeAgentUnknownTypeClassId", resourceCulture);
        }
    }
    
    public static string Joob_ObjectNotDerivedFromJoobObject {
        get {
            return ResourceManager.GetString("Joob_ObjectNotDerivedFromJoobObject", resourceCulture);
        }
    }
    
    public static string Joob_PreviousExceptionCausedAbort {
        get {
            return ResourceManager.GetString("Joob_PreviousExceptionCausedAbort", resourceCulture);
        }
    }
    
    public static string Joob_ProcAgentCannotCreateObject {
        get {
            return ResourceManager.GetString("Joob_ProcAgentCannotCreateObject", resourceCulture);
        }
    }
    
    public static string Joob_ProcAgentCannotCreateObjectFromOid {
        get {
            return ResourceManager.GetString("Joob_ProcAgentCannotCreateObjectFromOid", resourceCulture);
        }
    }
    
    public static string Joob_ProcAgentClassFromClassNo {
        get {
            return ResourceManager.GetString("Joob_ProcAgentClassFromClassNo", resourceCulture);
        }
    }
    
    public static string Joob_ProcAgentClassFromType {
        get {
            return ResourceManager.GetString("Joob_ProcAgentClassFromType", resourceCulture);
        }
    }
    
    public static string Joob_ProcAgentTypeFromOid {
        get {
            return ResourceManager.GetString("Joob_ProcAgentTypeFromOid", resourceCulture);
        }
    }
    
    public static string Joob_ProxyAlreadyExists {
        get {
            return ResourceManager.GetString("Joob_ProxyAlreadyExists", resourceCulture);
        }
    }
    
    public static string Joob_ProxyJoobJomClassMismatch {
        get {
            return ResourceManager.GetString("Joob_ProxyJoobJomClassMismatch", resourceCulture);
        }
    }
    
    public static string Joob_SpatialGeometryIsEmpty {
        get {
            return ResourceManager.GetString("Joob_SpatialGeometryIsEmpty", resourceCulture);
        }
    }
    
    public static string Joob_SpatialInitFailed {
        get {
            return ResourceManager.GetString("Joob_SpatialInitFailed", resourceCulture);
        }
    }
    
    public static string Joob_SpatialInvalidType {
        get {
            return ResourceManager.GetString("Joob_SpatialInvalidType", resourceCulture);
        }
    }
    
    public static string Joob_SpatialLinearRingNeedsThreePoints {
        get {
            return ResourceManager.GetString("Joob_SpatialLinearRingNeedsThreePoints", resourceCulture);
        }
    }
    
    public static string Joob_SpatialLinearRingNotRing {
        get {
            return ResourceManager.GetString("Joob_SpatialLinearRingNotRing", resourceCulture);
        }
    }
    
    public static string Joob_SpatialLineStringNeedsTwoPoints {
        get {
            return ResourceManager.GetString("Joob_SpatialLineStringNeedsTwoPoints", resourceCulture);
        }
    }
    
    public static string Joob_SpatialNestingOverflow {
        get {
            return ResourceManager.GetString("Joob_SpatialNestingOverflow", resourceCulture);
        }
    }
    
    public static string Joob_SpatialNoMoreCallsExpected {
        get {
            return ResourceManager.GetString("Joob_SpatialNoMoreCallsExpected", resourceCulture);
        }
    }
    
    public static string Joob_SpatialOperationError {
        get {
            return ResourceManager.GetString("Joob_SpatialOperationError", resourceCulture);
        }
    }
    
    public static string Joob_SpatialOperationNotSupportedForType {
        get {
            return ResourceManager.GetString("Joob_SpatialOperationNotSupportedForType", resourceCulture);
        }
    }
    
    public static string Joob_SpatialPointCoordinateIsNotValid {
        get {
            return ResourceManager.GetString("Joob_SpatialPointCoordinateIsNotValid", resourceCulture);
        }
    }
    
    public static string Joob_SpatialPolygonRingNeedsThreePoints {
        get {
            return ResourceManager.GetString("Joob_SpatialPolygonRingNeedsThreePoints", resourceCulture);
        }
    }
    
    public static string Joob_SpatialPolygonRingNotRing {
        get {
            return ResourceManager.GetString("Joob_SpatialPolygonRingNotRing", resourceCulture);
        }
    }
    
    public static string Joob_SpatialUnexpectedCall {
        get {
            return ResourceManager.GetString("Joob_SpatialUnexpectedCall", resourceCulture);
        }
    }
    
    public static string Joob_SpatialUnexpectedCall2 {
        get {
            return ResourceManager.GetString("Joob_SpatialUnexpectedCall2", resourceCulture);
        }
    }
    
    public static string Joob_ThreadHasJoobContext {
        get {
            return ResourceManager.GetString("Joob_ThreadHasJoobContext", resourceCulture);
        }
    }
}
