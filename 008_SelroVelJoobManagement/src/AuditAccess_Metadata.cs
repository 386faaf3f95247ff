/*
 * Resolves, against a connection, the JADE metamodel for the class JadeAuditAccess in RootSchema
 * as bound to the .NET type AuditAccess. The constructor builds the class metadata first.
 * InitializeProperties then looks up eight properties with CheckProperty and thirty-four methods
 * with CheckMethod, storing each result in its own internal field. Every lookup goes through the
 * one ClassMetadata instance, so the fields are valid only for the connection passed to the
 * constructor.
 */
using System;
using System.ComponentModel.DataAnnotations;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.Management
{
	/// <summary>
	/// Holds one metadata handle for each JADE property and method. The fields are internal and are
	/// assigned only in InitializeProperties.
	/// </summary>
	public class AuditAccess_Metadata : IDomainMetadata
	{
		/// <summary>
		/// Class metadata for JadeAuditAccess. Every property and method lookup below goes through
		/// it, so it has to be set first.
		/// </summary>
		internal ClassMetadata metaClass;
		
		/// <summary>
		/// Property handles, each named after its JADE property with a Meta suffix.
		/// </summary>
		internal PropertyMetadata autoDescriptionMeta;
		internal PropertyMetadata currentClassNumberMeta;
		internal PropertyMetadata currentObjectTypeMeta;
		internal PropertyMetadata currentOidMeta;
		internal PropertyMetadata currentRecordTypeMeta;
		internal PropertyMetadata descriptionFilenameMeta;
		internal PropertyMetadata descriptionPathMeta;
		internal PropertyMetadata descriptionTSMeta;
		
		/// <summary>
		/// Method handles, one for each JADE method name passed to CheckMethod.
		/// </summary>
		internal MethodMetadata clearRegisteredFiltersMeta;
		internal MethodMetadata generateDescriptionMeta;
		internal MethodMetadata getAfterImageMeta;
		internal MethodMetadata getAfterPropertyValueMeta;
		internal MethodMetadata getBeforeImageMeta;
		internal MethodMetadata getBeforePropertyValueMeta;
		internal MethodMetadata getBlobPropertyMeta;
		internal MethodMetadata getBlobValueMeta;
		internal MethodMetadata getChangeUserDataMeta;
		internal MethodMetadata getChangedPropertyNamesMeta;
		internal MethodMetadata getClassNameMeta;
		internal MethodMetadata getClassNumberMeta;
		internal MethodMetadata getClassPropertyMeta;
		internal MethodMetadata getClassPropertyNamesMeta;
		internal MethodMetadata getJournalMeta;
		internal MethodMetadata getJournalNameMeta;
		internal MethodMetadata getJournalNumberMeta;
		internal MethodMetadata getJournalPathMeta;
		internal MethodMetadata getNextJournalMeta;
		internal MethodMetadata getNextRecordMeta;
		internal MethodMetadata getNextRecordUTCMeta;
		internal MethodMetadata getPropertyMeta;
		internal MethodMetadata getUTCBiasMeta;
		internal MethodMetadata getUserDataMeta;
		internal MethodMetadata loadDescriptionMeta;
		internal MethodMetadata loadDescriptionByNameMeta;
		internal MethodMetadata registerFilterClassMeta;
		internal MethodMetadata registerFilterClassNameMeta;
		internal MethodMetadata registerFilterCollectionMeta;
		internal MethodMetadata registerFilterCollectionNameMeta;
		internal MethodMetadata registerFilterTimeRangeMeta;
		internal MethodMetadata registerFilterTimeRangeUTCMeta;
		internal MethodMetadata setAccessModeMeta;
		internal MethodMetadata setFilterExcludesMeta;
		
		/// <summary>
		/// Private default constructor - so that the JADE metamodel cannot be initialised without passing a Connection
		/// </summary>
		private AuditAccess_Metadata()
		{
		}
		
		/// <summary>
		/// Initialise the metamodel with the Connection
		/// </summary>
		/// <param name="connection">current Connection</param>
		public AuditAccess_Metadata(IJoobConnection connection)
		{
			// The class metadata is created before InitializeProperties because that method
			// dereferences this.metaClass for every lookup. Swapping these two lines would leave
			// it null during those calls.
			this.metaClass = new ClassMetadata(connection, typeof(AuditAccess), "JadeAuditAccess", "RootSchema");
			InitializeProperties();
		}
		
		/// <summary>
		/// Initialise all Joom Metamodel formal Properties and Methods
		/// </summary>
		private void InitializeProperties()
		{
			// autoDescription is checked as a bool, descriptionTS further down as a DateTime, and
			// the current class number, object type and record type as int.
			this.autoDescriptionMeta = this.metaClass.CheckProperty("autoDescription", typeof(bool));
			this.currentClassNumberMeta = this.metaClass.CheckProperty("currentClassNumber", typeof(int));
			this.currentObjectTypeMeta = this.metaClass.CheckProperty("currentObjectType", typeof(int));
			// currentOid is the only property here checked with a length, 48. descriptionFilename
			// and descriptionPath are strings checked without one.
			this.currentOidMeta = this.metaClass.CheckProperty("currentOid", typeof(string), 48);
			this.currentRecordTypeMeta = this.metaClass.CheckProperty("currentRecordType", typeof(int));
			this.descriptionFilenameMeta = this.metaClass.CheckProperty("descriptionFilename", typeof(string));
			this.descriptionPathMeta = this.metaClass.CheckProperty("descriptionPath", typeof(string));
			this.descriptionTSMeta = this.metaClass.CheckProperty("descriptionTS", typeof(DateTime));

			// Methods are resolved by name alone, with the class metadata passed as the first
			// argument. No parameter or return types are checked here.
			this.clearRegisteredFiltersMeta = this.metaClass.CheckMethod(metaClass, "clearRegisteredFilters");
			this.generateDescriptionMeta = this.metaClass.CheckMethod(metaClass, "generateDescription");
			this.getAfterImageMeta = this.metaClass.CheckMethod(metaClass, "getAfterImage");
			this.getAfterPropertyValueMeta = this.metaClass.CheckMethod(metaClass, "getAfterPropertyValue");
			this.getBeforeImageMeta = this.metaClass.CheckMethod(metaClass, "getBeforeImage");
			this.getBeforePropertyValueMeta = this.metaClass.CheckMethod(metaClass, "getBeforePropertyValue");
			this.getBlobPropertyMeta = this.metaClass.CheckMethod(metaClass, "getBlobProperty");
			this.getBlobValueMeta = this.metaClass.CheckMethod(metaClass, "getBlobValue");
			this.getChangeUserDataMeta = this.metaClass.CheckMethod(metaClass, "getChangeUserData");
			this.getChangedPropertyNamesMeta = this.metaClass.CheckMethod(metaClass, "getChangedPropertyNames");
			this.getClassNameMeta = this.metaClass.CheckMethod(metaClass, "getClassName");
			this.getClassNumberMeta = this.metaClass.CheckMethod(metaClass, "getClassNumber");
			this.getClassPropertyMeta = this.metaClass.CheckMethod(metaClass, "getClassProperty");
			this.getClassPropertyNamesMeta = this.metaClass.CheckMethod(metaClass, "getClassPropertyNames");
			this.getJournalMeta = this.metaClass.CheckMethod(metaClass, "getJournal");
			this.getJournalNameMeta = this.metaClass.CheckMethod(metaClass, "getJournalName");
			this.getJournalNumberMeta = this.metaClass.CheckMethod(metaClass, "getJournalNumber");
			this.getJournalPathMeta = this.metaClass.CheckMethod(metaClass, "getJournalPath");
			this.getNextJournalMeta = this.metaClass.CheckMethod(metaClass, "getNextJournal");
			// getNextRecord and registerFilterTimeRange each have a separate UTC variant, resolved
			// under its own name and kept in its own field.
			this.getNextRecordMeta = this.metaClass.CheckMethod(metaClass, "getNextRecord");
			this.getNextRecordUTCMeta = this.metaClass.CheckMethod(metaClass, "getNextRecordUTC");
			this.getPropertyMeta = this.metaClass.CheckMethod(metaClass, "getProperty");
			this.getUTCBiasMeta = this.metaClass.CheckMethod(metaClass, "getUTCBias");
			this.getUserDataMeta = this.metaClass.CheckMethod(metaClass, "getUserData");
			this.loadDescriptionMeta = this.metaClass.CheckMethod(metaClass, "loadDescription");
			this.loadDescriptionByNameMeta = this.metaClass.CheckMethod(metaClass, "loadDescriptionByName");
			this.registerFilterClassMeta = this.metaClass.CheckMethod(metaClass, "registerFilterClass");
			this.registerFilterClassNameMeta = this.metaClass.CheckMethod(metaClass, "registerFilterClassName");
			this.registerFilterCollectionMeta = this.metaClass.CheckMethod(metaClass, "registerFilterCollection");
			this.registerFilterCollectionNameMeta = this.metaClass.CheckMethod(metaClass, "registerFilterCollectionName");
			this.registerFilterTimeRangeMeta = this.metaClass.CheckMethod(metaClass, "registerFilterTimeRange");
			this.registerFilterTimeRangeUTCMeta = this.metaClass.CheckMethod(metaClass, "registerFilterTimeRangeUTC");
			this.setAccessModeMeta = this.metaClass.CheckMethod(metaClass, "setAccessMode");
			this.setFilterExcludesMeta = this.metaClass.CheckMethod(metaClass, "setFilterExcludes");
		}
	}
}
