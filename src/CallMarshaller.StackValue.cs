/*
 * Defines the value hierarchy. StackValue's To* methods and GetNativeType all work on the boxed
 * object from GetValue, so a subclass that overrides only GetValue gets working conversions.
 * ConvertibleValue adds a type code and a Convert.ChangeType-based ConvertTo, and returns itself
 * as its marshal form. Int32Value and Int64Value each store one primitive, while the other kinds
 * here add only constructors that set their fields.
 */
using System;

public partial class CallMarshaller
{
	internal abstract class StackValue
	{
		public virtual StackValue Resolve()
		{
			return this;
		}

		/// <summary>
		/// The To* methods and GetNativeType call this, so a subclass that does not override it
		/// makes them throw NotSupportedException as well.
		/// </summary>
		public virtual object GetValue()
		{
			throw new NotSupportedException();
		}

		public virtual void SetValue(object value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// MemberwiseClone is a shallow copy: value fields are duplicated, but a reference field
		/// such as a string is shared with the copy.
		/// </summary>
		public virtual StackValue Clone()
		{
			return (StackValue)MemberwiseClone();
		}

		public abstract ConvertibleValue GetMarshalInfo();

		/// <summary>
		/// Returns the runtime type of the boxed value, such as typeof(int) for Int32Value; a null
		/// from GetValue makes the GetType call throw NullReferenceException.
		/// </summary>
		public virtual Type GetNativeType()
		{
			return GetValue().GetType();
		}

		/// <summary>
		/// Convert.ToBoolean on a number tests for non-zero, so NaN also converts to true.
		/// </summary>
		public virtual bool ToBoolean()
		{
			return Convert.ToBoolean(GetValue());
		}

		public virtual char ToChar()
		{
			return Convert.ToChar(GetValue());
		}

		/// <summary>
		/// These base versions inherit Convert's checked behaviour: out-of-range input throws
		/// OverflowException, and doubles round to nearest even (2.5 becomes 2, 3.5 becomes 4).
		/// Overriding kinds can differ, as the truncating and wrapping results in the tests show.
		/// </summary>
		public virtual sbyte ToSByte()
		{
			return Convert.ToSByte(GetValue());
		}

		public virtual byte ToByte()
		{
			return Convert.ToByte(GetValue());
		}

		public virtual short ToInt16()
		{
			return Convert.ToInt16(GetValue());
		}

		public virtual ushort ToUInt16()
		{
			return Convert.ToUInt16(GetValue());
		}

		public virtual int ToInt32()
		{
			return Convert.ToInt32(GetValue());
		}

		public virtual uint ToUInt32()
		{
			return Convert.ToUInt32(GetValue());
		}

		public virtual long ToInt64()
		{
			return Convert.ToInt64(GetValue());
		}

		public virtual ulong ToUInt64()
		{
			return Convert.ToUInt64(GetValue());
		}

		public virtual double ToDouble()
		{
			return Convert.ToDouble(GetValue());
		}
	}

	internal abstract class ConvertibleValue : StackValue
	{
		public abstract TypeCode GetTypeCode();

		/// <summary>
		/// This base version ignores fromUnsigned, and ChangeType is checked, so Int32Value(300)
		/// converted to typeof(byte) throws OverflowException.
		/// </summary>
		public virtual object ConvertTo(Type type, bool fromUnsigned)
		{
			return Convert.ChangeType(GetValue(), type);
		}

		/// <summary>
		/// A convertible kind is already in its marshal form, so it is returned as is rather than
		/// copied.
		/// </summary>
		public override ConvertibleValue GetMarshalInfo()
		{
			return this;
		}
	}

	internal sealed class Int32Value : ConvertibleValue
	{
		private int int32Value;

		public override object GetValue()
		{
			// The int is boxed as an int, so GetNativeType reports typeof(int).
			int value = int32Value;
			return value;
		}

		public override void SetValue(object value)
		{
			// Convert.ToInt32 turns null into 0, throws OverflowException for values beyond the
			// int range, and rounds 2.5 down to 2.
			int32Value = Convert.ToInt32(value);
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Int32;
		}

		public Int32Value(int value)
		{
			int32Value = value;
		}
	}

	internal sealed class Int64Value : ConvertibleValue
	{
		private long int64Value;

		public override object GetValue()
		{
			long value = int64Value;
			return value;
		}

		public override void SetValue(object value)
		{
			// Same rules as Int32Value.SetValue, with the long range as the limit.
			int64Value = Convert.ToInt64(value);
		}

		public override TypeCode GetTypeCode()
		{
			return TypeCode.Int64;
		}

		public Int64Value(long value)
		{
			int64Value = value;
		}
	}

	internal sealed partial class DoubleValue
	{
		private double Value { get; set; }

		public DoubleValue(double value)
		{
			Value = value;
		}

		public override object GetValue()
		{
			// Boxes the value as a double, so GetNativeType reports typeof(double).
			double value = Value;
			return value;
		}
	}

	internal sealed partial class StringValue
	{
		public StringValue(string value)
		{
			stringValue = value;
		}
	}

	internal sealed partial class BoolValue
	{
		public BoolValue(bool value)
		{
			boolValue = value;
		}
	}

	internal sealed partial class CharValue
	{
		public CharValue(char value)
		{
			charValue = value;
		}
	}

	internal sealed partial class ByteValue
	{
		public ByteValue(byte value)
		{
			byteValue = value;
		}
	}

	internal sealed partial class UInt64Value
	{
		public UInt64Value(ulong value)
		{
			uint64Value = value;
		}
	}
}
