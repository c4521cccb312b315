using System;

public partial class CallMarshaller
{
	internal sealed partial class DoubleValue : ConvertibleValue
	{
		/// <summary>
		/// Double addition follows IEEE rules, so overflow gives infinity rather than an exception
		/// whatever overflowCheck holds, e.g. 1e308 + 1e308 yields +Infinity.
		/// </summary>
		public static StackValue Add(StackValue left, StackValue right, bool overflowCheck, bool resolve)
		{
			StackValue first;
			// With resolve set, each operand is replaced by its Resolve() result before it is
			// read. The left operand is converted to double before the right one is resolved.
			if (resolve)
			{
				first = left.Resolve();
			}
			else
			{
				first = left;
			}
			double leftNumber = first.ToDouble();
			StackValue second = right;
			if (resolve)
			{
				second = right.Resolve();
			}
			return new DoubleValue(leftNumber + second.ToDouble());
		}

		/// <summary>
		/// Same operand handling as Add, then left minus right in double, e.g. 5.5 - 2 gives 3.5. A
		/// NaN on either side carries through to the result.
		/// </summary>
		public static StackValue Subtract(StackValue left, StackValue right, bool overflowCheck, bool resolve)
		{
			StackValue first = left;
			if (resolve)
			{
				first = left.Resolve();
			}
			double leftNumber = first.ToDouble();
			StackValue second = right;
			if (resolve)
			{
				second = right.Resolve();
			}
			return new DoubleValue(leftNumber - second.ToDouble());
		}

		/// <summary>
		/// The unchecked cast drops the fraction toward zero, e.g. -2.7 gives -2. Out-of-range
		/// values give an unspecified result in an unchecked context.
		/// </summary>
		public override short ToInt16()
		{
			return (short)Value;
		}

		public override void SetValue(object value)
		{
			Value = (double)value;
		}

		public override char ToChar()
		{
			double value = Value;
			return (char)value;
		}

		/// <summary>
		/// Unlike the To* methods, every integral target here uses checked casts. Values outside
		/// the target range throw OverflowException, and fractions are dropped toward zero. Targets
		/// not listed, such as Single or Decimal, throw ArgumentException.
		/// </summary>
		public override object ConvertTo(Type type, bool fromUnsigned)
		{
			// Goes through long, so in a 32-bit process the IntPtr(long) constructor also throws
			// when the value exceeds 32 bits.
			if (type == typeof(IntPtr))
			{
				double value = Value;
				return new IntPtr(checked((long)value));
			}
			if (type == typeof(UIntPtr))
			{
				double value = Value;
				return new UIntPtr(checked((ulong)value));
			}
			TypeCode typeCode = Type.GetTypeCode(type);
			switch (typeCode)
			{
			case TypeCode.SByte:
				// With fromUnsigned set, the value passes through uint first, inside the same
				// checked scope. So -1.0 gives -1 normally, but throws at the uint step when the
				// flag is set.
				if (!fromUnsigned)
				{
					return checked((sbyte)Value);
				}
				return checked((sbyte)(uint)Value);
			case TypeCode.Byte:
				return checked((byte)Value);
			case TypeCode.Int16:
				if (!fromUnsigned)
				{
					return checked((short)Value);
				}
				return checked((short)(uint)Value);
			case TypeCode.UInt16:
				return checked((ushort)Value);
			case TypeCode.Int32:
				return checked((int)Value);
			case TypeCode.UInt32:
				return checked((uint)Value);
			case TypeCode.Int64:
				return checked((long)Value);
			case TypeCode.UInt64:
				return checked((ulong)Value);
			// Returns the boxed double unchanged, with no range check.
			case TypeCode.Double:
				return Value;
			default:
				throw new ArgumentException();
			}
		}

		public override int ToInt32()
		{
			double value = Value;
			return (int)value;
		}

		public override long ToInt64()
		{
			double value = Value;
			return (long)value;
		}

		/// <summary>
		/// Returns 1 when left is greater, 8 when it is smaller and 64 when the two are equal. If
		/// either side is NaN, the values count as unequal and the greater test fails, so the
		/// result is 8. For example 3 vs 2 gives 1, 2 vs 3 gives 8, and 2 vs 2 gives 64.
		/// </summary>
		public static StackValue CompareNumbers(StackValue left, StackValue right, bool resolve)
		{
			StackValue first = left;
			if (resolve)
			{
				first = left.Resolve();
			}
			double leftNumber = first.ToDouble();
			StackValue second = right;
			if (resolve)
			{
				second = right.Resolve();
			}
			double rightNumber = second.ToDouble();
			if (leftNumber != rightNumber)
			{
				if (leftNumber > rightNumber)
				{
					return new Int32Value(1);
				}
				return new Int32Value(8);
			}
			return new Int32Value(64);
		}

		/// <summary>
		/// Does not Resolve its operand, unlike the binary helpers; negating 0 gives -0.0.
		/// </summary>
		public static StackValue Negate(StackValue operand)
		{
			return new DoubleValue(-operand.ToDouble());
		}

		/// <summary>
		/// Convert.ToBoolean(double) is true for any nonzero value, NaN included.
		/// </summary>
		public override bool ToBoolean()
		{
			return Convert.ToBoolean(Value);
		}

		public override byte ToByte()
		{
			return (byte)Value;
		}

		public override ushort ToUInt16()
		{
			return (ushort)Value;
		}

		public override double ToDouble()
		{
			return Value;
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Double;
		}
	}

	internal sealed partial class StringValue : ConvertibleValue
	{
		/// <summary>
		/// May be null, and the null is kept as is rather than turned into an empty string.
		/// </summary>
		private string stringValue;

		/// <summary>
		/// Strings are immutable, so the clone can share the same string reference.
		/// </summary>
		public override StackValue Clone()
		{
			string value = stringValue;
			return new StringValue(value);
		}

		public override void SetValue(object value)
		{
			// Non-null values become text through Convert.ToString, using the current culture for
			// numbers.
			stringValue = value != null ? Convert.ToString(value) : null;
		}

		/// <summary>
		/// True for any non-null string, the empty string included.
		/// </summary>
		public override bool ToBoolean()
		{
			return stringValue != null;
		}

		public override string ToString()
		{
			return stringValue;
		}

		/// <summary>
		/// Reports Object rather than String, so type-code based conversion treats the value as an
		/// object.
		/// </summary>
		public override TypeCode GetTypeCode()
		{
			return TypeCode.Object;
		}

		public override object GetValue()
		{
			return stringValue;
		}
	}

	internal sealed class Int16Value : StackValue
	{
		private short int16Value;

		/// <summary>
		/// Keeps the low 8 bits, e.g. 300 gives 44.
		/// </summary>
		public override sbyte ToSByte()
		{
			short value = int16Value;
			return (sbyte)value;
		}

		public override void SetValue(object value)
		{
			int16Value = Convert.ToInt16(value);
		}

		public override StackValue Clone()
		{
			return new Int16Value(int16Value);
		}

		public override int ToInt32()
		{
			return int16Value;
		}

		public override object GetValue()
		{
			return int16Value;
		}

		/// <summary>
		/// Sign-extends and then reinterprets, so -1 gives 4294967295.
		/// </summary>
		public override uint ToUInt32()
		{
			return (uint)int16Value;
		}

		public override short ToInt16()
		{
			return int16Value;
		}

		public override ushort ToUInt16()
		{
			return (ushort)int16Value;
		}

		public override byte ToByte()
		{
			return (byte)int16Value;
		}

		/// <summary>
		/// Widened to a 32-bit value with the sign kept, e.g. -5 stays -5.
		/// </summary>
		public override ConvertibleValue GetMarshalInfo()
		{
			return new Int32Value(ToInt32());
		}

		public override Type GetNativeType()
		{
			return typeof(short);
		}

		public Int16Value(short value)
		{
			int16Value = value;
		}
	}

	internal sealed class UInt16Value : StackValue
	{
		private ushort uint16Value;

		public override sbyte ToSByte()
		{
			ushort value = uint16Value;
			return (sbyte)value;
		}

		public override byte ToByte()
		{
			return (byte)uint16Value;
		}

		public override ConvertibleValue GetMarshalInfo()
		{
			return new Int32Value(ToInt32());
		}

		public override StackValue Clone()
		{
			return new UInt16Value(uint16Value);
		}

		public override object GetValue()
		{
			return uint16Value;
		}

		public override void SetValue(object value)
		{
			uint16Value = Convert.ToUInt16(value);
		}

		/// <summary>
		/// Reinterprets the bits, so 65535 gives -1.
		/// </summary>
		public override short ToInt16()
		{
			ushort value = uint16Value;
			return (short)value;
		}

		public override int ToInt32()
		{
			return uint16Value;
		}

		public override uint ToUInt32()
		{
			return uint16Value;
		}

		public override ushort ToUInt16()
		{
			return uint16Value;
		}

		public UInt16Value(ushort value)
		{
			uint16Value = value;
		}
	}

	internal sealed partial class BoolValue : StackValue
	{
		private bool boolValue;

		/// <summary>
		/// Maps false to 0 and true to 1; GetMarshalInfo passes this integer on.
		/// </summary>
		public override int ToInt32()
		{
			if (!boolValue)
			{
				return 0;
			}
			return 1;
		}

		public override object GetValue()
		{
			bool value = boolValue;
			return value;
		}

		public override StackValue Clone()
		{
			return new BoolValue(boolValue);
		}

		public override ConvertibleValue GetMarshalInfo()
		{
			return new Int32Value(ToInt32());
		}

		public override void SetValue(object value)
		{
			// Numbers are true when nonzero, and strings must read "True" or "False" or the
			// conversion throws.
			boolValue = Convert.ToBoolean(value);
		}
	}

	internal sealed partial class CharValue : StackValue
	{
		private char charValue;

		public override short ToInt16()
		{
			return (short)charValue;
		}

		public override object GetValue()
		{
			char value = charValue;
			return value;
		}

		public override uint ToUInt32()
		{
			return charValue;
		}

		public override int ToInt32()
		{
			return charValue;
		}

		public override ConvertibleValue GetMarshalInfo()
		{
			int value = ToInt32();
			return new Int32Value(value);
		}

		public override StackValue Clone()
		{
			char value = charValue;
			return new CharValue(value);
		}

		public override void SetValue(object value)
		{
			charValue = Convert.ToChar(value);
		}

		public override ushort ToUInt16()
		{
			return charValue;
		}

		public override sbyte ToSByte()
		{
			// Keeps the low 8 bits as signed, e.g. code 200 gives -56.
			return (sbyte)charValue;
		}

		public override byte ToByte()
		{
			char value = charValue;
			return (byte)value;
		}

		public override Type GetNativeType()
		{
			return typeof(char);
		}
	}

	internal sealed partial class ByteValue : StackValue
	{
		private byte byteValue;

		public override byte ToByte()
		{
			return byteValue;
		}

		public override int ToInt32()
		{
			return byteValue;
		}

		public override ConvertibleValue GetMarshalInfo()
		{
			int value = ToInt32();
			return new Int32Value(value);
		}

		public override Type GetNativeType()
		{
			return typeof(byte);
		}

		/// <summary>
		/// Bytes above 127 wrap negative, e.g. 200 gives -56.
		/// </summary>
		public override sbyte ToSByte()
		{
			byte value = byteValue;
			return (sbyte)value;
		}

		public override void SetValue(object value)
		{
			byteValue = Convert.ToByte(value);
		}

		public override short ToInt16()
		{
			byte value = byteValue;
			return value;
		}

		public override StackValue Clone()
		{
			byte value = byteValue;
			return new ByteValue(value);
		}

		public override uint ToUInt32()
		{
			byte value = byteValue;
			return value;
		}

		public override ushort ToUInt16()
		{
			byte value = byteValue;
			return value;
		}

		public override object GetValue()
		{
			byte value = byteValue;
			return value;
		}
	}

	internal sealed class SByteValue : StackValue
	{
		private sbyte sbyteValue;

		public override ConvertibleValue GetMarshalInfo()
		{
			return new Int32Value(ToInt32());
		}

		public override Type GetNativeType()
		{
			return typeof(sbyte);
		}

		public override sbyte ToSByte()
		{
			sbyte value = sbyteValue;
			return value;
		}

		public override short ToInt16()
		{
			sbyte value = sbyteValue;
			return value;
		}

		public override void SetValue(object value)
		{
			sbyteValue = Convert.ToSByte(value);
		}

		/// <summary>
		/// Sign-extends before reinterpreting, so -1 gives 65535 and not 255.
		/// </summary>
		public override ushort ToUInt16()
		{
			return (ushort)sbyteValue;
		}

		public override int ToInt32()
		{
			return sbyteValue;
		}

		public override StackValue Clone()
		{
			sbyte value = sbyteValue;
			return new SByteValue(value);
		}

		/// <summary>
		/// -1 gives 4294967295.
		/// </summary>
		public override uint ToUInt32()
		{
			return (uint)sbyteValue;
		}

		public override object GetValue()
		{
			sbyte value = sbyteValue;
			return value;
		}

		public override byte ToByte()
		{
			return (byte)sbyteValue;
		}

		public SByteValue(sbyte value)
		{
			sbyteValue = value;
		}
	}

	internal sealed class UInt32Value : StackValue
	{
		private uint uint32Value;

		public override StackValue Clone()
		{
			uint value = uint32Value;
			return new UInt32Value(value);
		}

		public override ushort ToUInt16()
		{
			return (ushort)uint32Value;
		}

		public override void SetValue(object value)
		{
			uint32Value = Convert.ToUInt32(value);
		}

		/// <summary>
		/// Reinterprets the bits, so 4294967295 gives -1. GetMarshalInfo below inherits this and
		/// yields Int32Value(-1).
		/// </summary>
		public override int ToInt32()
		{
			return (int)uint32Value;
		}

		public override short ToInt16()
		{
			return (short)uint32Value;
		}

		public override object GetValue()
		{
			uint value = uint32Value;
			return value;
		}

		public override ConvertibleValue GetMarshalInfo()
		{
			int value = ToInt32();
			return new Int32Value(value);
		}

		public override sbyte ToSByte()
		{
			uint value = uint32Value;
			return (sbyte)value;
		}

		public override uint ToUInt32()
		{
			return uint32Value;
		}

		public override byte ToByte()
		{
			uint value = uint32Value;
			return (byte)value;
		}

		public UInt32Value(uint value)
		{
			uint32Value = value;
		}
	}

	internal sealed partial class UInt64Value : StackValue
	{
		private ulong uint64Value;

		public override Type GetNativeType()
		{
			return typeof(ulong);
		}

		/// <summary>
		/// Marshalled as a signed 64-bit value through ToInt64, so ulong.MaxValue is passed as -1.
		/// </summary>
		public override ConvertibleValue GetMarshalInfo()
		{
			long value = ToInt64();
			return new Int64Value(value);
		}

		public override ulong ToUInt64()
		{
			ulong value = uint64Value;
			return value;
		}

		public override int ToInt32()
		{
			// Keeps the low 32 bits, e.g. 4294967296 gives 0.
			return (int)uint64Value;
		}

		public override sbyte ToSByte()
		{
			ulong value = uint64Value;
			return (sbyte)value;
		}

		public override void SetValue(object value)
		{
			uint64Value = Convert.ToUInt64(value);
		}

		public override ushort ToUInt16()
		{
			return (ushort)uint64Value;
		}

		public override long ToInt64()
		{
			return (long)uint64Value;
		}

		public override short ToInt16()
		{
			return (short)uint64Value;
		}

		public override uint ToUInt32()
		{
			ulong value = uint64Value;
			return (uint)value;
		}

		public override object GetValue()
		{
			ulong value = uint64Value;
			return value;
		}

		public override StackValue Clone()
		{
			ulong value = uint64Value;
			return new UInt64Value(value);
		}

		public override byte ToByte()
		{
			ulong value = uint64Value;
			return (byte)value;
		}
	}

	internal sealed class DefaultValue : ConvertibleValue
	{
		private object objectValue;

		/// <summary>
		/// Compares with reference equality on the boxed values, so only the same reference or two
		/// nulls give 64. When the values differ, the result is 1 if the right one is null and 8
		/// otherwise. Two separately boxed 5s therefore give 8, and so does one Int16Value compared
		/// with itself, since its GetValue boxes anew on each call.
		/// </summary>
		public static StackValue CompareObjects(StackValue left, StackValue right)
		{
			int code;
			object leftObject = left.GetValue();
			object rightObject = right.GetValue();
			if (leftObject != rightObject)
			{
				code = rightObject == null ? 1 : 8;
			}
			else
			{
				code = 64;
			}
			return new Int32Value(code);
		}

		public override StackValue Clone()
		{
			return new DefaultValue(objectValue);
		}

		public override object GetValue()
		{
			return objectValue;
		}

		/// <summary>
		/// True for any non-null object, even a boxed false or zero.
		/// </summary>
		public override bool ToBoolean()
		{
			return objectValue != null;
		}

		public override void SetValue(object value)
		{
			objectValue = value;
		}

		public override Type GetNativeType()
		{
			return typeof(object);
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Object;
		}

		public DefaultValue(object value)
		{
			objectValue = value;
		}
	}

	internal sealed partial class TypedValue : ConvertibleValue
	{
		private StackValue inner;

		private Type runtimeType;

		private object boxedValue;

		/// <summary>
		/// Depends only on the process pointer size: UInt32 when IntPtr is 4 bytes, UInt64
		/// otherwise. The wrapped value and its stored type play no part.
		/// </summary>
		public override TypeCode GetTypeCode()
		{
			if (IntPtr.Size == 4)
			{
				return TypeCode.UInt32;
			}
			return TypeCode.UInt64;
		}
	}
}
