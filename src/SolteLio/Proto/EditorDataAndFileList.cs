/*
 * Defines protobuf-net message contracts that map these classes to and from the Protocol Buffers
 * wire format. EditorData records a type and assembly identity (names plus a VersionNumber),
 * optional opaque config bytes and a filename. ProjectFileList is a repeated container of
 * ProjectFileReference entries, each carrying a path, command, output file, two integers and a
 * list of configuration names. No logic runs here beyond storing values: the serializer reads and
 * writes each member by the number in its ProtoMember attribute. Each class also keeps an
 * extension slot, so fields it does not know survive a read-then-write.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
namespace SolteLio.Proto
{

/// <summary>
/// The numbers in ProtoMember are the wire identity of each field, so renumbering or reusing one
/// makes previously stored data decode into the wrong member.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EditorData")]
public class EditorData : global::ProtoBuf.IExtensible
    {
        private string _Type_Name;
        /// <summary>
        /// Because it is marked required, this field is written on every serialization, even when
        /// it holds its type's default.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Type_Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Type_Name
        {
            get { return _Type_Name; }
            set { _Type_Name = value; }
        }
        private string _Assembly_Simple_Name;
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"Assembly_Simple_Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Assembly_Simple_Name
        {
            get { return _Assembly_Simple_Name; }
            set { _Assembly_Simple_Name = value; }
        }
        private VersionNumber _Assembly_Version;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"Assembly_Version", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public VersionNumber Assembly_Version
        {
            get { return _Assembly_Version; }
            set { _Assembly_Version = value; }
        }
        private byte[] _ConfigData;
        /// <summary>
        /// Optional with a null default, so the field is omitted from output while no config bytes
        /// are set.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"ConfigData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(byte[]))]
        public byte[] ConfigData
        {
            get { return _ConfigData; }
            set { _ConfigData = value; }
        }
        /// <summary>
        /// The initializer matches the DefaultValue of an empty string, so an unset Filename is
        /// left out when writing, and a message lacking field 5 still reads back as an empty string
        /// rather than null.
        /// </summary>
        private string _Filename = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"Filename", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Filename
        {
            get { return _Filename; }
            set { _Filename = value; }
        }
  /// <summary>
  /// Holds fields read from the stream that have no matching member; GetExtensionObject creates it
  /// lazily and only when createIfMissing is true, so messages without unknown fields carry no
  /// extra object.
  /// </summary>
  private global::ProtoBuf.IExtension extensionObject;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProjectFileList")]
public class ProjectFileList : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Get-only list: the serializer appends decoded entries into this existing instance, so it
        /// is never null, and an empty list contributes nothing to the output.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProjectFileReference> _files = new global::System.Collections.Generic.List<ProjectFileReference>();
        [global::ProtoBuf.ProtoMember(1, Name=@"files", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProjectFileReference> files
        {
            get { return _files; }
        }
  private global::ProtoBuf.IExtension extensionObject;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProjectFileReference")]
public class ProjectFileReference : global::ProtoBuf.IExtensible
    {
        private string _Relative_Path;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"Relative_Path", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Relative_Path
        {
            get { return _Relative_Path; }
            set { _Relative_Path = value; }
        }
        private int _Action;
        /// <summary>
        /// TwosComplement writes the int as a plain varint, so small non-negative values stay short
        /// while any negative value takes ten bytes; switching to ZigZag would change the wire
        /// format of stored data.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = true, Name=@"Action", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int Action
        {
            get { return _Action; }
            set { _Action = value; }
        }
        private string _Command;
        [global::ProtoBuf.ProtoMember(3, IsRequired = true, Name=@"Command", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Command
        {
            get { return _Command; }
            set { _Command = value; }
        }
        private string _Build_Output_File;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name=@"Build_Output_File", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public string Build_Output_File
        {
            get { return _Build_Output_File; }
            set { _Build_Output_File = value; }
        }
        private int _Patch_Offset;
        [global::ProtoBuf.ProtoMember(5, IsRequired = true, Name=@"Patch_Offset", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int Patch_Offset
        {
            get { return _Patch_Offset; }
            set { _Patch_Offset = value; }
        }
        /// <summary>
        /// Repeated string field whose entries are appended in stream order; duplicates are kept as
        /// separate entries.
        /// </summary>
        private readonly global::System.Collections.Generic.List<string> _Enabled_Configurations = new global::System.Collections.Generic.List<string>();
        [global::ProtoBuf.ProtoMember(6, Name=@"Enabled_Configurations", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<string> Enabled_Configurations
        {
            get { return _Enabled_Configurations; }
        }
  private global::ProtoBuf.IExtension extensionObject;
  global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
    { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
}
}
