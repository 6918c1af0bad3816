/*
 * Defines protobuf-net message contracts for a project and its revisions. ProjectData and
 * RevisionData each embed a VersionNumber as a nested message. Each member's ProtoMember tag
 * number is what identifies it in the binary stream, so changing a tag breaks reading of data
 * already saved. Each class keeps an extension object that holds fields it does not recognise.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ProtoBuf;

namespace SolteLio.Proto
{
	[global::ProtoBuf.ProtoContract(Name=@"VersionNumber")]
	[global::System.Serializable]
	public class VersionNumber : global::ProtoBuf.IExtensible
	{
		private int _Major;
		/// <summary>
		/// TwosComplement writes the int as a plain varint, so a negative value takes ten bytes on
		/// the wire.
		/// </summary>
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Major", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int Major
		{
			get { return _Major; }
			set { _Major = value; }
		}
		private int _Minor;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"Minor", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int Minor
		{
			get { return _Minor; }
			set { _Minor = value; }
		}
		private int _Build;
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Build", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int Build
		{
			get { return _Build; }
			set { _Build = value; }
		}
		private int _Revision;
		[global::System.ComponentModel.DefaultValue(default(int))]
		[global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Revision", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int Revision
		{
			get { return _Revision; }
			set { _Revision = value; }
		}
		/// <summary>
		/// Set up lazily through Extensible.GetExtensionObject when createIfMissing is true. It
		/// keeps unknown fields from a newer stream so they can be written back when the object is
		/// saved again.
		/// </summary>
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	[global::ProtoBuf.ProtoContract(Name=@"ProjectData")]
	[global::System.Serializable]
	public class ProjectData : global::ProtoBuf.IExtensible
	{
		private string _Name;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}
		/// <summary>
		/// Required, and serialized as an embedded VersionNumber message under tag 2.
		/// </summary>
		private VersionNumber _Project_Format_Version;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"Project_Format_Version", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public VersionNumber Project_Format_Version
		{
			get { return _Project_Format_Version; }
			set { _Project_Format_Version = value; }
		}
		private int _Revision_Count;
		[global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"Revision_Count", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public int Revision_Count
		{
			get { return _Revision_Count; }
			set { _Revision_Count = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
	[global::ProtoBuf.ProtoContract(Name=@"RevisionData")]
	[global::System.Serializable]
	public class RevisionData : global::ProtoBuf.IExtensible
	{
		private string _Name;
		[global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}
		private VersionNumber _Revision_Version;
		[global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"Revision_Version", DataFormat = global::ProtoBuf.DataFormat.Default)]
		public VersionNumber Revision_Version
		{
			get { return _Revision_Version; }
			set { _Revision_Version = value; }
		}
		/// <summary>
		/// The field starts at "", which matches DefaultValue(""). A detail that is never set is
		/// therefore omitted when written, and a stream without tag 3 leaves it as "".
		/// </summary>
		private string _Revision_Version_Detail = "";
		[global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Revision_Version_Detail", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
		public string Revision_Version_Detail
		{
			get { return _Revision_Version_Detail; }
			set { _Revision_Version_Detail = value; }
		}
		private long _Size_In_Bytes;
		/// <summary>
		/// A required 64-bit value, so sizes above the int range fit here.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"Size_In_Bytes", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
		public long Size_In_Bytes
		{
			get { return _Size_In_Bytes; }
			set { _Size_In_Bytes = value; }
		}
		private string _Category = "";
		[global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Category", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
		public string Category
		{
			get { return _Category; }
			set { _Category = value; }
		}
		private long _Revision_DateTime_UTC;
		/// <summary>
		/// ZigZag encoding keeps small negative values short. For example, -1 encodes as 1 and 1
		/// encodes as 2, where plain two's complement would spend ten bytes on -1.
		/// </summary>
		[global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"Revision_DateTime_UTC", DataFormat = global::ProtoBuf.DataFormat.ZigZag), DefaultValue(default(long))]
		public long Revision_DateTime_UTC
		{
			get { return _Revision_DateTime_UTC; }
			set { _Revision_DateTime_UTC = value; }
		}
		private string _Notes = "";
		[global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"Notes", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
		public string Notes
		{
			get { return _Notes; }
			set { _Notes = value; }
		}
		private string _Revision_File_Relative_Path = "";
		/// <summary>
		/// Optional like the other string fields here, so an empty path is left out of the stream.
		/// </summary>
		[global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"Revision_File_Relative_Path", DataFormat = global::ProtoBuf.DataFormat.Default), DefaultValue("")]
		public string Revision_File_Relative_Path
		{
			get { return _Revision_File_Relative_Path; }
			set { _Revision_File_Relative_Path = value; }
		}
		private global::ProtoBuf.IExtension extensionObject;
		global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
		{ return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
	}
	
}
