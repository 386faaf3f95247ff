/*
 * Maps the .NET type LicenseInfo onto the JADE class JadeLicenceInfo in RootSchema and exposes its
 * licence details as read-only properties. The public constructor sends the JADE method
 * getLicenceInfo. Each getter then reads one JADE property through the base's typed GetProperty
 * calls, using metadata that the static constructor loads once. LicenseInfo_Metadata resolves the
 * properties under their JADE names, which use the licence spelling. Two character-coded
 * properties are translated into the Restriction and LicenseType enums.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Security;
using SelroVel.Joob.Client;
using SelroVel.Joob.Interop;
using SelroVel.Joob.Metadata;

namespace SelroVel.Joob.Management
{
	[JomlType(JomlTypeKind.Class, "JadeLicenceInfo", typeof(LicenseInfo))]
	[JoobClass("JadeLicenceInfo", "RootSchema")]
	[MetadataType(typeof(LicenseInfo_Metadata))]
	[DataContractAttribute(IsReference = true)]
	public class LicenseInfo : JoobObject
	{
		private static LicenseInfo_Metadata _metaModel;

		/// <summary>
		/// Loads the metadata shared by every LicenseInfo instance. All getters and GetLicenseInfo
		/// read from it.
		/// </summary>
		[SecuritySafeCritical]
		static LicenseInfo()
		{ 
			LicenseInfo._metaModel = MetadataCache<LicenseInfo_Metadata>.GetData();
		}

		/// <summary>
		/// Sends getLicenceInfo right after the base is set up, so an instance made here already
		/// holds the values its getters read. The protected constructor below does not make this
		/// call.
		/// </summary>
		public LicenseInfo(ClassPersistence lifetime) : 
			base(lifetime, typeof(LicenseInfo), _metaModel.metaClass)
		{
			this.GetLicenseInfo();
		}	
		
		protected LicenseInfo(ClassPersistence lifetime, Type type, ClassMetadata metaClass) : 
			base(lifetime, type, metaClass)
		{}	
		 

		
		/// <summary>
		/// Backed by the JADE property developmentLicences. The .NET names in this class use the
		/// license spelling, while the metadata names use licence.
		/// </summary>
		public int DevelopmentLicenses
		{
			get 
			{
				return this.GetPropertyInt32(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.developmentLicensesMeta);
			}
		}
		
		public DateTime ExpiryDate
		{
			get 
			{
				return this.GetPropertyDate(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.expiryDateMeta);
			}
		}
		
		public int CpuSockets
		{
			get 
			{
				return this.GetPropertyInt32(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.nCpuSocketsMeta);
			}
		}
		
		public int JadeStandardMin
		{
			get 
			{
				return this.GetPropertyInt32(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.jadeStandardMinMeta);
			}
		}
		
		public int JadeThinMin
		{
			get 
			{
				return this.GetPropertyInt32(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.jadeThinMinMeta);
			}
		}
		
		public int JadeVersion
		{
			get 
			{
				return this.GetPropertyInt32(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.jadeVersionMeta);
			}
		}
		
		public string LicenseName
		{
			get 
			{
				return this.GetPropertyString(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.licenseNameMeta);
			}
		}
		
		public Restriction LicenseRestriction
		{
			get 
			{
				// The JADE property holds a character code. 0x01 gives Enterprise, 0x02 Free and
				// 0x03 Compact. Any other code, including 0x00, gives None.
				switch ((char)this.GetPropertyCharacter(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.licenseRestrictionMeta))
				{
					case (char)0x01: 
						return Restriction.Enterprise;
					case (char)0x02:
						return Restriction.Free;
					case (char)0x03:
						return Restriction.Compact;
					default:
						return Restriction.None;
				}
			}
		}
		
		public LicenseType LicenseType
		{
			get 
			{
				// Here the codes start at 0x00: 0x00 gives Primary, 0x01 Secondary, 0x02
				// Relational and 0x03 Joob, and any other code gives Unknown. So the code 0x01
				// means Secondary here but Enterprise in LicenseRestriction.
				switch ((char)this.GetPropertyCharacter(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.licenseTypeMeta))
				{
					case (char)0x00: 
						return LicenseType.Primary;
					case (char)0x01:
						return LicenseType.Secondary;
					case (char)0x02:
						return LicenseType.Relational;
					case (char)0x03:
						return LicenseType.Joob;
					default:
						return LicenseType.Unknown;
				}
			}
		}
		
		public int MaxDBSize
		{
			get 
			{
				return this.GetPropertyInt32(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.maxDBSizeMeta);
			}
		}
		
		public int NHtmlThinSessions
		{
			get 
			{
				return this.GetPropertyInt32(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.nHtmlThinSessionsMeta);
			}
		}
		
		public int NJadeDevProcesses
		{
			get 
			{
				return this.GetPropertyInt32(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.nJadeDevProcessesMeta);
			}
		}
		
		public int NJadeThinNonJadeDevProcesses
		{
			get 
			{
				return this.GetPropertyInt32(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.nJadeThinNonJadeDevProcessesMeta);
			}
		}
		
		public int NNonJadeDevProcesses
		{
			get 
			{
				return this.GetPropertyInt32(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.nNonJadeDevProcessesMeta);
			}
		}
		
		public int NProcessesLeft
		{
			get 
			{
				return this.GetPropertyInt32(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.nProcessesLeftMeta);
			}
		}
		
		public int ProcessLicenses
		{
			get 
			{
				return this.GetPropertyInt32(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.processLicensesMeta);
			}
		}
		
		
		public Guid Uuid
		{
			get 
			{
				// The JADE uuid is stored as a string and parsed again on every read. Guid's
				// string constructor throws ArgumentNullException for null and FormatException for
				// text that is not in a GUID format.
				return new Guid(this.GetPropertyString(LicenseInfo._metaModel.metaClass, LicenseInfo._metaModel.uuidMeta));
			}
		}

		private void GetLicenseInfo()
		{

			// Sends the getLicenceInfo message with null for both remaining arguments, and
			// discards any result.
			this.SendMsg(_metaModel.getLicenseInfoMeta, null, null);
		}
	}

	public class LicenseInfo_Metadata : IDomainMetadata
	{
		internal ClassMetadata metaClass;
		
		internal PropertyMetadata developmentLicensesMeta;
		internal PropertyMetadata expiryDateMeta;
		internal PropertyMetadata nCpuSocketsMeta;
		internal PropertyMetadata jadeStandardMinMeta;
		internal PropertyMetadata jadeThinMinMeta;
		internal PropertyMetadata jadeVersionMeta;
		internal PropertyMetadata licenseNameMeta;
		internal PropertyMetadata licenseRestrictionMeta;
		internal PropertyMetadata licenseTypeMeta;
		internal PropertyMetadata maxDBSizeMeta;
		internal PropertyMetadata nHtmlThinSessionsMeta;
		internal PropertyMetadata nJadeDevProcessesMeta;
		internal PropertyMetadata nJadeThinNonJadeDevProcessesMeta;
		internal PropertyMetadata nNonJadeDevProcessesMeta;
		internal PropertyMetadata nProcessesLeftMeta;
		internal PropertyMetadata processLicensesMeta;
		internal PropertyMetadata uuidMeta;
		
		internal MethodMetadata getLicenseInfoMeta;

		private LicenseInfo_Metadata()
		{
		}
		
		public LicenseInfo_Metadata(IJoobConnection connection)
		{
			// Built before InitializeProperties, which resolves every property and the method
			// through it.
			this.metaClass = new ClassMetadata(connection, typeof(LicenseInfo), "JadeLicenceInfo", "RootSchema");
			InitializeProperties();
		}
		
		private void InitializeProperties()
		{
			this.developmentLicensesMeta = this.metaClass.CheckProperty("developmentLicences", typeof(int));
			this.expiryDateMeta = this.metaClass.CheckProperty("expiryDate", typeof(DateTime));
			this.nCpuSocketsMeta = this.metaClass.CheckProperty("nCpuSockets", typeof(int));
			this.jadeStandardMinMeta = this.metaClass.CheckProperty("jadeStandardMin", typeof(int));
			this.jadeThinMinMeta = this.metaClass.CheckProperty("jadeThinMin", typeof(int));
			this.jadeVersionMeta = this.metaClass.CheckProperty("jadeVersion", typeof(int));
			// licenceName is the only property checked with a length, 50. uuid is a string checked
			// without one.
			this.licenseNameMeta = this.metaClass.CheckProperty("licenceName", typeof(string), 50);
			// Both licence codes are checked as char, which the enum getters cast and switch on.
			this.licenseRestrictionMeta = this.metaClass.CheckProperty("licenceRestriction", typeof(char));
			this.licenseTypeMeta = this.metaClass.CheckProperty("licenceType", typeof(char));
			this.maxDBSizeMeta = this.metaClass.CheckProperty("maxDBSize", typeof(int));
			this.nHtmlThinSessionsMeta = this.metaClass.CheckProperty("nHtmlThinSessions", typeof(int));
			this.nJadeDevProcessesMeta = this.metaClass.CheckProperty("nJadeDevProcesses", typeof(int));
			this.nJadeThinNonJadeDevProcessesMeta = this.metaClass.CheckProperty("nJadeThinNonJadeDevProcesses", typeof(int));
			this.nNonJadeDevProcessesMeta = this.metaClass.CheckProperty("nNonJadeDevProcesses", typeof(int));
			this.nProcessesLeftMeta = this.metaClass.CheckProperty("nProcessesLeft", typeof(int));
			this.processLicensesMeta = this.metaClass.CheckProperty("processLicences", typeof(int));
			this.uuidMeta = this.metaClass.CheckProperty("uuid", typeof(string));

			// The only method handle, used by GetLicenseInfo when the public constructor runs.
			this.getLicenseInfoMeta = this.metaClass.CheckMethod(metaClass, "getLicenceInfo");
		}
	}

}
