/*
 * Defines protobuf-net message contracts: gameplay events (GVE*), paired Match request and
 * notification messages, and room data. Each class maps its properties to numbered wire fields
 * through ProtoMember attributes. Nothing here encodes or decodes bytes; the protobuf-net
 * serializer reads these attributes to do that. Every class implements IExtensible and keeps a
 * private extensionObject, so fields that a contract does not declare can be carried through a
 * read and a later write. Fields marked IsRequired are written even when they hold zero or false.
 * Optional fields that carry a DefaultValue are left out when they equal that default.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ixvovik.Protocol
{
	/// <summary>
	/// All three ints are required fields 1 to 3, so a coins value of 0 is still written on the
	/// wire. Zero therefore arrives as a present value, not as a missing field.
	/// </summary>
	[Serializable, ProtoContract(Name="GVERevivalUseCoin")]
	public class GVERevivalUseCoin : IExtensible
	{
        public GVERevivalUseCoin() {}
		
		private int _saverId;
		/// <summary>
		/// TwosComplement writes the int as a plain varint. A value of 7 takes one byte, but -1 is
		/// sign-extended to 64 bits and takes ten bytes. Negative ids in any TwosComplement field
		/// therefore cost far more than small positive ones.
		/// </summary>
		[ProtoMember(1, IsRequired = true, Name="saverId", DataFormat = DataFormat.TwosComplement)]
		public int saverId
		{
			get { return this._saverId; }
			set { this._saverId = value; }
		}
		private int _tunitId;
		[ProtoMember(2, IsRequired = true, Name="tunitId", DataFormat = DataFormat.TwosComplement)]
		public int tunitId
		{
			get { return this._tunitId; }
			set { this._tunitId = value; }
		}
		private int _coins;
		[ProtoMember(3, IsRequired = true, Name="coins", DataFormat = DataFormat.TwosComplement)]
		public int coins
		{
			get { return this._coins; }
			set { this._coins = value; }
		}
	    /// <summary>
	    /// Explicit IExtensible member that protobuf-net calls to store fields whose numbers this
	    /// contract lacks. Extensible.GetExtensionObject builds the store in extensionObject only
	    /// when createIfMissing is true, so a message with no unknown fields keeps it null.
	    /// </summary>
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    /// <summary>
	    /// Holds the unknown fields kept during a read, so serializing the same instance again
	    /// writes them back out after the declared fields. Every class in this file repeats this
	    /// pair of members unchanged.
	    /// </summary>
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// A single required int at field 1 makes up the whole message. An encoded instance is the tag
	/// byte plus the varint of stageLevelId.
	/// </summary>
	[Serializable, ProtoContract(Name="GVEUnitAllDead")]
	public class GVEUnitAllDead : IExtensible
	{
        public GVEUnitAllDead() {}
		
		private int _stageLevelId;
		[ProtoMember(1, IsRequired = true, Name="stageLevelId", DataFormat = DataFormat.TwosComplement)]
		public int stageLevelId
		{
			get { return this._stageLevelId; }
			set { this._stageLevelId = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// Same layout as GVEUnitAllDead under a different class: one required int at field 1. Protobuf
	/// does not write the contract name on the wire, so equal values encode to identical bytes for
	/// both classes.
	/// </summary>
	[Serializable, ProtoContract(Name="GVEUnitDead")]
	public class GVEUnitDead : IExtensible
	{
        public GVEUnitDead() {}
		
		private int _unitId;
		[ProtoMember(1, IsRequired = true, Name="unitId", DataFormat = DataFormat.TwosComplement)]
		public int unitId
		{
			get { return this._unitId; }
			set { this._unitId = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// unitId sits at field 1, as in the other unit events, with aiIndex added at field 2.
	/// </summary>
	[Serializable, ProtoContract(Name="GVEUnitIdle")]
	public class GVEUnitIdle : IExtensible
	{
        public GVEUnitIdle() {}
		
		private int _unitId;
		[ProtoMember(1, IsRequired = true, Name="unitId", DataFormat = DataFormat.TwosComplement)]
		public int unitId
		{
			get { return this._unitId; }
			set { this._unitId = value; }
		}
		/// <summary>
		/// aiIndex has a different field number in each unit event: 2 here, 7 in GVEUnitMovePath, 5
		/// in GVEUnitMovePos and GVEUnitUseSkill, and 4 in GVEUnitRotateToTarget. Bytes must be
		/// read with the contract of the class that wrote them.
		/// </summary>
		private int _aiIndex;
		[ProtoMember(2, IsRequired = true, Name="aiIndex", DataFormat = DataFormat.TwosComplement)]
		public int aiIndex
		{
			get { return this._aiIndex; }
			set { this._aiIndex = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	[Serializable, ProtoContract(Name="GVEUnitMovePath")]
	public class GVEUnitMovePath : IExtensible
	{
        public GVEUnitMovePath() {}
		
		private int _unitId;
		[ProtoMember(1, IsRequired = true, Name="unitId", DataFormat = DataFormat.TwosComplement)]
		public int unitId
		{
			get { return this._unitId; }
			set { this._unitId = value; }
		}
		/// <summary>
		/// FixedSize stores the float as four little-endian bytes whatever its value. A timeLimit
		/// of 1.5 costs a tag byte plus four bytes, the same as 0 or a large number.
		/// </summary>
		private float _timeLimit;
		[ProtoMember(2, IsRequired = true, Name="timeLimit", DataFormat = DataFormat.FixedSize)]
		public float timeLimit
		{
			get { return this._timeLimit; }
			set { this._timeLimit = value; }
		}
		private float _speed;
		[ProtoMember(3, IsRequired = true, Name="speed", DataFormat = DataFormat.FixedSize)]
		public float speed
		{
			get { return this._speed; }
			set { this._speed = value; }
		}
		/// <summary>
		/// Readonly list created by the field initializer, with no setter. protobuf-net appends the
		/// decoded items to this existing instance. An empty list writes nothing and reads back as
		/// an empty list, never null.
		/// </summary>
		private readonly List<NTVector3> _path = new List<NTVector3>();
		/// <summary>
		/// IsPacked is not set, so each NTVector3 is written as its own length-delimited field-4
		/// entry, in list order. A three-point path yields three field-4 records.
		/// </summary>
		[ProtoMember(4, Name="path", DataFormat = DataFormat.Default)]
		public List<NTVector3> path
		{
			get { return this._path; }
		}
		private int _from;
		/// <summary>
		/// from is a required int at field 5, placed after the repeated path field. Fields are
		/// matched by number, so the list's length does not shift its position for a reader.
		/// </summary>
		[ProtoMember(5, IsRequired = true, Name="from", DataFormat = DataFormat.TwosComplement)]
		public int from
		{
			get { return this._from; }
			set { this._from = value; }
		}
		private bool _isLoop;
		/// <summary>
		/// A bool in Default format is a one-byte varint, 0 or 1. IsRequired makes false get
		/// written too.
		/// </summary>
		[ProtoMember(6, IsRequired = true, Name="isLoop", DataFormat = DataFormat.Default)]
		public bool isLoop
		{
			get { return this._isLoop; }
			set { this._isLoop = value; }
		}
		private int _aiIndex;
		[ProtoMember(7, IsRequired = true, Name="aiIndex", DataFormat = DataFormat.TwosComplement)]
		public int aiIndex
		{
			get { return this._aiIndex; }
			set { this._aiIndex = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// Mirrors GVEUnitMovePath but carries a single destPos at field 4 instead of a list, and puts
	/// aiIndex at 5 rather than 7. The field numbers of the two movement messages are not
	/// interchangeable.
	/// </summary>
	[Serializable, ProtoContract(Name="GVEUnitMovePos")]
	public class GVEUnitMovePos : IExtensible
	{
        public GVEUnitMovePos() {}
		
		private int _unitId;
		[ProtoMember(1, IsRequired = true, Name="unitId", DataFormat = DataFormat.TwosComplement)]
		public int unitId
		{
			get { return this._unitId; }
			set { this._unitId = value; }
		}
		private float _timeLimit;
		[ProtoMember(2, IsRequired = true, Name="timeLimit", DataFormat = DataFormat.FixedSize)]
		public float timeLimit
		{
			get { return this._timeLimit; }
			set { this._timeLimit = value; }
		}
		private float _speed;
		[ProtoMember(3, IsRequired = true, Name="speed", DataFormat = DataFormat.FixedSize)]
		public float speed
		{
			get { return this._speed; }
			set { this._speed = value; }
		}
		/// <summary>
		/// The constructor does not assign this embedded NTVector3 message, so it keeps the type's
		/// default until it is set or read from the wire.
		/// </summary>
		private NTVector3 _destPos;
		[ProtoMember(4, IsRequired = true, Name="destPos", DataFormat = DataFormat.Default)]
		public NTVector3 destPos
		{
			get { return this._destPos; }
			set { this._destPos = value; }
		}
		private int _aiIndex;
		[ProtoMember(5, IsRequired = true, Name="aiIndex", DataFormat = DataFormat.TwosComplement)]
		public int aiIndex
		{
			get { return this._aiIndex; }
			set { this._aiIndex = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// targetId and targetType sit at fields 2 and 3 here, but at 3 and 4 in GVEUnitUseSkill, where
	/// skillIndex takes field 2.
	/// </summary>
	[Serializable, ProtoContract(Name="GVEUnitRotateToTarget")]
	public class GVEUnitRotateToTarget : IExtensible
	{
        public GVEUnitRotateToTarget() {}
		
		private int _unitId;
		[ProtoMember(1, IsRequired = true, Name="unitId", DataFormat = DataFormat.TwosComplement)]
		public int unitId
		{
			get { return this._unitId; }
			set { this._unitId = value; }
		}
		private int _targetId;
		[ProtoMember(2, IsRequired = true, Name="targetId", DataFormat = DataFormat.TwosComplement)]
		public int targetId
		{
			get { return this._targetId; }
			set { this._targetId = value; }
		}
		private int _targetType;
		[ProtoMember(3, IsRequired = true, Name="targetType", DataFormat = DataFormat.TwosComplement)]
		public int targetType
		{
			get { return this._targetType; }
			set { this._targetType = value; }
		}
		private int _aiIndex;
		[ProtoMember(4, IsRequired = true, Name="aiIndex", DataFormat = DataFormat.TwosComplement)]
		public int aiIndex
		{
			get { return this._aiIndex; }
			set { this._aiIndex = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// Four required ints at fields 1 to 4. A spawn with level 0, waveIndex 0 and unitIndex 0 still
	/// writes all four fields.
	/// </summary>
	[Serializable, ProtoContract(Name="GVEUnitSpawn")]
	public class GVEUnitSpawn : IExtensible
	{
        public GVEUnitSpawn() {}
		
		private int _unitId;
		[ProtoMember(1, IsRequired = true, Name="unitId", DataFormat = DataFormat.TwosComplement)]
		public int unitId
		{
			get { return this._unitId; }
			set { this._unitId = value; }
		}
		private int _level;
		[ProtoMember(2, IsRequired = true, Name="level", DataFormat = DataFormat.TwosComplement)]
		public int level
		{
			get { return this._level; }
			set { this._level = value; }
		}
		private int _waveIndex;
		[ProtoMember(3, IsRequired = true, Name="waveIndex", DataFormat = DataFormat.TwosComplement)]
		public int waveIndex
		{
			get { return this._waveIndex; }
			set { this._waveIndex = value; }
		}
		private int _unitIndex;
		[ProtoMember(4, IsRequired = true, Name="unitIndex", DataFormat = DataFormat.TwosComplement)]
		public int unitIndex
		{
			get { return this._unitIndex; }
			set { this._unitIndex = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// Has five required ints. unitId comes first as in the other unit events, and aiIndex comes
	/// last at field 5.
	/// </summary>
	[Serializable, ProtoContract(Name="GVEUnitUseSkill")]
	public class GVEUnitUseSkill : IExtensible
	{
        public GVEUnitUseSkill() {}
		
		private int _unitId;
		[ProtoMember(1, IsRequired = true, Name="unitId", DataFormat = DataFormat.TwosComplement)]
		public int unitId
		{
			get { return this._unitId; }
			set { this._unitId = value; }
		}
		private int _skillIndex;
		[ProtoMember(2, IsRequired = true, Name="skillIndex", DataFormat = DataFormat.TwosComplement)]
		public int skillIndex
		{
			get { return this._skillIndex; }
			set { this._skillIndex = value; }
		}
		private int _targetId;
		[ProtoMember(3, IsRequired = true, Name="targetId", DataFormat = DataFormat.TwosComplement)]
		public int targetId
		{
			get { return this._targetId; }
			set { this._targetId = value; }
		}
		private int _targetType;
		[ProtoMember(4, IsRequired = true, Name="targetType", DataFormat = DataFormat.TwosComplement)]
		public int targetType
		{
			get { return this._targetType; }
			set { this._targetType = value; }
		}
		private int _aiIndex;
		[ProtoMember(5, IsRequired = true, Name="aiIndex", DataFormat = DataFormat.TwosComplement)]
		public int aiIndex
		{
			get { return this._aiIndex; }
			set { this._aiIndex = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// Carries one required float at field 1, so an encoded instance is always five bytes: one tag
	/// byte and four value bytes.
	/// </summary>
	[Serializable, ProtoContract(Name="GVEPlayerTeamOver")]
	public class GVEPlayerTeamOver : IExtensible
	{
        public GVEPlayerTeamOver() {}
		
		private float _time;
		[ProtoMember(1, IsRequired = true, Name="time", DataFormat = DataFormat.FixedSize)]
		public float time
		{
			get { return this._time; }
			set { this._time = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// MatchAIMoveToObsNtf and MatchAIMoveToObsReq declare the same fields with the same numbers
	/// and formats. Equal values encode to identical bytes, and either class can decode the other's
	/// output.
	/// </summary>
	[Serializable, ProtoContract(Name="MatchAIMoveToObsNtf")]
	public class MatchAIMoveToObsNtf : IExtensible
	{
        public MatchAIMoveToObsNtf() {}
		
		/// <summary>
		/// Every Match message except the three room messages carries NTCommon as required field 1.
		/// It is written as a length-delimited embedded message before any payload field.
		/// </summary>
		private NTCommon _common;
		[ProtoMember(1, IsRequired = true, Name="common", DataFormat = DataFormat.Default)]
		public NTCommon common
		{
			get { return this._common; }
			set { this._common = value; }
		}
		/// <summary>
		/// obsIndex is a plain required int with no range enforced by the contract, so negative
		/// values pass through as ten-byte varints.
		/// </summary>
		private int _obsIndex;
		[ProtoMember(2, IsRequired = true, Name="obsIndex", DataFormat = DataFormat.TwosComplement)]
		public int obsIndex
		{
			get { return this._obsIndex; }
			set { this._obsIndex = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	[Serializable, ProtoContract(Name="MatchAIMoveToObsReq")]
	public class MatchAIMoveToObsReq : IExtensible
	{
        public MatchAIMoveToObsReq() {}
		
		private NTCommon _common;
		[ProtoMember(1, IsRequired = true, Name="common", DataFormat = DataFormat.Default)]
		public NTCommon common
		{
			get { return this._common; }
			set { this._common = value; }
		}
		private int _obsIndex;
		[ProtoMember(2, IsRequired = true, Name="obsIndex", DataFormat = DataFormat.TwosComplement)]
		public int obsIndex
		{
			get { return this._obsIndex; }
			set { this._obsIndex = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// Same shape as MatchAIRotateReq, so the pair's encodings are interchangeable for equal
	/// values.
	/// </summary>
	[Serializable, ProtoContract(Name="MatchAIRotateNtf")]
	public class MatchAIRotateNtf : IExtensible
	{
        public MatchAIRotateNtf() {}
		
		private NTCommon _common;
		[ProtoMember(1, IsRequired = true, Name="common", DataFormat = DataFormat.Default)]
		public NTCommon common
		{
			get { return this._common; }
			set { this._common = value; }
		}
		/// <summary>
		/// angleY is a four-byte fixed float. The contract applies no range or normalization, so
		/// any float, including NaN, is carried as given.
		/// </summary>
		private float _angleY;
		[ProtoMember(2, IsRequired = true, Name="angleY", DataFormat = DataFormat.FixedSize)]
		public float angleY
		{
			get { return this._angleY; }
			set { this._angleY = value; }
		}
		/// <summary>
		/// rotateNow is declared as an int, not a bool, so the wire carries whatever number is set.
		/// This contract does not restrict it to 0 or 1.
		/// </summary>
		private int _rotateNow;
		[ProtoMember(3, IsRequired = true, Name="rotateNow", DataFormat = DataFormat.TwosComplement)]
		public int rotateNow
		{
			get { return this._rotateNow; }
			set { this._rotateNow = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	[Serializable, ProtoContract(Name="MatchAIRotateReq")]
	public class MatchAIRotateReq : IExtensible
	{
        public MatchAIRotateReq() {}
		
		private NTCommon _common;
		[ProtoMember(1, IsRequired = true, Name="common", DataFormat = DataFormat.Default)]
		public NTCommon common
		{
			get { return this._common; }
			set { this._common = value; }
		}
		private float _angleY;
		[ProtoMember(2, IsRequired = true, Name="angleY", DataFormat = DataFormat.FixedSize)]
		public float angleY
		{
			get { return this._angleY; }
			set { this._angleY = value; }
		}
		private int _rotateNow;
		[ProtoMember(3, IsRequired = true, Name="rotateNow", DataFormat = DataFormat.TwosComplement)]
		public int rotateNow
		{
			get { return this._rotateNow; }
			set { this._rotateNow = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// MatchAIStateNtf and MatchAIStateReq share their layout: NTCommon at 1 and a required int
	/// aiState at 2.
	/// </summary>
	[Serializable, ProtoContract(Name="MatchAIStateNtf")]
	public class MatchAIStateNtf : IExtensible
	{
        public MatchAIStateNtf() {}
		
		private NTCommon _common;
		[ProtoMember(1, IsRequired = true, Name="common", DataFormat = DataFormat.Default)]
		public NTCommon common
		{
			get { return this._common; }
			set { this._common = value; }
		}
		/// <summary>
		/// aiState is a raw int. Any mapping of its values to states is not expressed in this
		/// contract.
		/// </summary>
		private int _aiState;
		[ProtoMember(2, IsRequired = true, Name="aiState", DataFormat = DataFormat.TwosComplement)]
		public int aiState
		{
			get { return this._aiState; }
			set { this._aiState = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	[Serializable, ProtoContract(Name="MatchAIStateReq")]
	public class MatchAIStateReq : IExtensible
	{
        public MatchAIStateReq() {}
		
		private NTCommon _common;
		[ProtoMember(1, IsRequired = true, Name="common", DataFormat = DataFormat.Default)]
		public NTCommon common
		{
			get { return this._common; }
			set { this._common = value; }
		}
		private int _aiState;
		[ProtoMember(2, IsRequired = true, Name="aiState", DataFormat = DataFormat.TwosComplement)]
		public int aiState
		{
			get { return this._aiState; }
			set { this._aiState = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// Unlike the other Match pairs, this notification does not line up with MatchBroadcastReq. The
	/// request inserts includeSelf at field 2, which moves dtype and body to 3 and 4.
	/// </summary>
	[Serializable, ProtoContract(Name="MatchBroadcastNtf")]
	public class MatchBroadcastNtf : IExtensible
	{
        public MatchBroadcastNtf() {}
		
		private NTCommon _common;
		[ProtoMember(1, IsRequired = true, Name="common", DataFormat = DataFormat.Default)]
		public NTCommon common
		{
			get { return this._common; }
			set { this._common = value; }
		}
		/// <summary>
		/// Optional field with DefaultValue 0. protobuf-net skips it when it is 0, and a reader
		/// that finds it absent keeps the initializer's 0, so sending 0 and sending nothing look
		/// the same.
		/// </summary>
		private int _dtype = default(int);
		[ProtoMember(2, IsRequired = false, Name="dtype", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
		public int dtype
		{
			get { return this._dtype; }
			set { this._dtype = value; }
		}
		/// <summary>
		/// Opaque bytes written as a length-delimited field. DefaultValue(null) means a null body
		/// is omitted entirely, and nothing in this file parses the bytes.
		/// </summary>
		private byte[] _body;
		[ProtoMember(3, IsRequired = false, Name="body", DataFormat = DataFormat.Default), DefaultValue(null)]
		public byte[] body
		{
			get { return this._body; }
			set { this._body = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// After NTCommon come three optional fields. A request that only sets common encodes to just
	/// field 1.
	/// </summary>
	[Serializable, ProtoContract(Name="MatchBroadcastReq")]
	public class MatchBroadcastReq : IExtensible
	{
        public MatchBroadcastReq() {}
		
		private NTCommon _common;
		[ProtoMember(1, IsRequired = true, Name="common", DataFormat = DataFormat.Default)]
		public NTCommon common
		{
			get { return this._common; }
			set { this._common = value; }
		}
		/// <summary>
		/// includeSelf defaults to false and is omitted when false, so only true ever appears on
		/// the wire.
		/// </summary>
		private bool _includeSelf = default(bool);
		[ProtoMember(2, IsRequired = false, Name="includeSelf", DataFormat = DataFormat.Default), DefaultValue(default(bool))]
		public bool includeSelf
		{
			get { return this._includeSelf; }
			set { this._includeSelf = value; }
		}
		/// <summary>
		/// Here dtype is at field 3, while MatchBroadcastNtf puts it at field 2. Decoding a
		/// request's bytes as a notification would misread field 2 as dtype.
		/// </summary>
		private int _dtype = default(int);
		[ProtoMember(3, IsRequired = false, Name="dtype", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
		public int dtype
		{
			get { return this._dtype; }
			set { this._dtype = value; }
		}
		private byte[] _body;
		[ProtoMember(4, IsRequired = false, Name="body", DataFormat = DataFormat.Default), DefaultValue(null)]
		public byte[] body
		{
			get { return this._body; }
			set { this._body = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// A member entry nested inside room messages. memId, name and playerId are required, while
	/// state is optional with default 0.
	/// </summary>
	[Serializable, ProtoContract(Name="MatchRoomMember")]
	public class MatchRoomMember : IExtensible
	{
        public MatchRoomMember() {}
		
		private int _memId;
		[ProtoMember(1, IsRequired = true, Name="memId", DataFormat = DataFormat.TwosComplement)]
		public int memId
		{
			get { return this._memId; }
			set { this._memId = value; }
		}
		private string _name;
		/// <summary>
		/// A string in Default format is written as UTF-8 bytes with a length prefix, so its wire
		/// size follows its byte count, not its character count.
		/// </summary>
		[ProtoMember(2, IsRequired = true, Name="name", DataFormat = DataFormat.Default)]
		public string name
		{
			get { return this._name; }
			set { this._name = value; }
		}
		private int _playerId;
		[ProtoMember(3, IsRequired = true, Name="playerId", DataFormat = DataFormat.TwosComplement)]
		public int playerId
		{
			get { return this._playerId; }
			set { this._playerId = value; }
		}
		/// <summary>
		/// A state of 0 is not written, and an absent state reads back as 0.
		/// </summary>
		private int _state = default(int);
		[ProtoMember(4, IsRequired = false, Name="state", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
		public int state
		{
			get { return this._state; }
			set { this._state = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// Describes a room: two required ints and a repeated list of MatchRoomMember entries.
	/// </summary>
	[Serializable, ProtoContract(Name="MatchCreateRoomNtf")]
	public class MatchCreateRoomNtf : IExtensible
	{
        public MatchCreateRoomNtf() {}
		
		private int _roomId;
		[ProtoMember(1, IsRequired = true, Name="roomId", DataFormat = DataFormat.TwosComplement)]
		public int roomId
		{
			get { return this._roomId; }
			set { this._roomId = value; }
		}
		private int _ownerId;
		[ProtoMember(2, IsRequired = true, Name="ownerId", DataFormat = DataFormat.TwosComplement)]
		public int ownerId
		{
			get { return this._ownerId; }
			set { this._ownerId = value; }
		}
		/// <summary>
		/// Readonly list filled in place during decoding, like GVEUnitMovePath.path. Each member is
		/// a separate field-3 embedded message, so a room with no members writes no field 3 at all.
		/// </summary>
		private readonly List<MatchRoomMember> _members = new List<MatchRoomMember>();
		[ProtoMember(3, Name="members", DataFormat = DataFormat.Default)]
		public List<MatchRoomMember> members
		{
			get { return this._members; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// id and token are required. mode and type are optional with default 0, so a request that
	/// never sets them encodes the same bytes as one that sets them to 0 explicitly.
	/// </summary>
	[Serializable, ProtoContract(Name="MatchCreateRoomReq")]
	public class MatchCreateRoomReq : IExtensible
	{
        public MatchCreateRoomReq() {}
		
		private int _id;
		[ProtoMember(1, IsRequired = true, Name="id", DataFormat = DataFormat.TwosComplement)]
		public int id
		{
			get { return this._id; }
			set { this._id = value; }
		}
		private string _token;
		/// <summary>
		/// The token is a required string at field 2, sent as length-prefixed UTF-8.
		/// </summary>
		[ProtoMember(2, IsRequired = true, Name="token", DataFormat = DataFormat.Default)]
		public string token
		{
			get { return this._token; }
			set { this._token = value; }
		}
		private int _mode = default(int);
		[ProtoMember(3, IsRequired = false, Name="mode", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
		public int mode
		{
			get { return this._mode; }
			set { this._mode = value; }
		}
		private int _type = default(int);
		[ProtoMember(4, IsRequired = false, Name="type", DataFormat = DataFormat.TwosComplement), DefaultValue(default(int))]
		public int type
		{
			get { return this._type; }
			set { this._type = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// MatchCrouchNtf and MatchCrouchReq share their layout: NTCommon at field 1 and a required
	/// fixed-size float percents at field 2.
	/// </summary>
	[Serializable, ProtoContract(Name="MatchCrouchNtf")]
	public class MatchCrouchNtf : IExtensible
	{
        public MatchCrouchNtf() {}
		
		private NTCommon _common;
		[ProtoMember(1, IsRequired = true, Name="common", DataFormat = DataFormat.Default)]
		public NTCommon common
		{
			get { return this._common; }
			set { this._common = value; }
		}
		/// <summary>
		/// percents is an unconstrained float. The contract does not clamp it to any range before
		/// writing its four bytes.
		/// </summary>
		private float _percents;
		[ProtoMember(2, IsRequired = true, Name="percents", DataFormat = DataFormat.FixedSize)]
		public float percents
		{
			get { return this._percents; }
			set { this._percents = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
	/// <summary>
	/// Same fields and numbers as MatchCrouchNtf, so the two messages decode each other's bytes
	/// without loss.
	/// </summary>
	[Serializable, ProtoContract(Name="MatchCrouchReq")]
	public class MatchCrouchReq : IExtensible
	{
        public MatchCrouchReq() {}
		
		private NTCommon _common;
		[ProtoMember(1, IsRequired = true, Name="common", DataFormat = DataFormat.Default)]
		public NTCommon common
		{
			get { return this._common; }
			set { this._common = value; }
		}
		private float _percents;
		[ProtoMember(2, IsRequired = true, Name="percents", DataFormat = DataFormat.FixedSize)]
		public float percents
		{
			get { return this._percents; }
			set { this._percents = value; }
		}
	    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
	        { return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing); }
	    private IExtension extensionObject;
	}
	
}
