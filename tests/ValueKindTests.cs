/*
 * Uses xUnit to check the value kinds' behaviour: mixed-operand double arithmetic, the integer
 * codes from the two compare methods, checked and truncating ConvertTo, narrowing and widening To*
 * calls, set, get and clone, and the Int32Value or Int64Value form that small kinds widen to for
 * marshalling. Each test builds its own values.
 */
using System;
using Xunit;
using static CallMarshaller;

public class ValueKindTests
{
	[Fact]
	public void DoubleArithmeticConvertsOperands()
	{
		// In these calls the fourth argument is true when the DoubleValue is the left operand.
		// Either way the result is left op right, so Subtract gives 1.5 - 2 = -0.5 and 2 - 1.5 =
		// 0.5.
		StackValue sum = DoubleValue.Add(new DoubleValue(1.5), new Int32Value(2), false, true);
		Assert.Equal(3.5, Assert.IsType<DoubleValue>(sum).ToDouble());
		Assert.Equal(3.5, DoubleValue.Add(new Int32Value(2), new DoubleValue(1.5), false, false).ToDouble());
		Assert.Equal(-0.5, DoubleValue.Subtract(new DoubleValue(1.5), new Int32Value(2), false, true).ToDouble());
		Assert.Equal(0.5, DoubleValue.Subtract(new Int32Value(2), new DoubleValue(1.5), false, false).ToDouble());
		Assert.Equal(-2.0, DoubleValue.Negate(new Int32Value(2)).ToDouble());
	}

	[Fact]
	public void CompareNumbersGivesFlagCodes()
	{
		// The expected codes are 1 for left greater, 8 for left less and 64 for equal. NaN on
		// either side gives 8 here.
		Assert.Equal(1, DoubleValue.CompareNumbers(new DoubleValue(2.0), new Int32Value(1), true).GetValue());
		Assert.Equal(8, DoubleValue.CompareNumbers(new DoubleValue(1.0), new DoubleValue(2.0), false).GetValue());
		Assert.Equal(64, DoubleValue.CompareNumbers(new DoubleValue(2.0), new Int32Value(2), false).GetValue());
		Assert.Equal(8, DoubleValue.CompareNumbers(new DoubleValue(double.NaN), new DoubleValue(1.0), true).GetValue());
		Assert.Equal(8, DoubleValue.CompareNumbers(new DoubleValue(1.0), new DoubleValue(double.NaN), true).GetValue());
	}

	[Fact]
	public void CompareObjectsComparesReferences()
	{
		object shared = new object();
		// The codes follow reference identity: two separately boxed 5s give 8, while one shared
		// object, or null on both sides, gives 64.
		Assert.Equal(64, DefaultValue.CompareObjects(new DefaultValue(shared), new DefaultValue(shared)).GetValue());
		Assert.Equal(64, DefaultValue.CompareObjects(new DefaultValue(null), new DefaultValue(null)).GetValue());
		Assert.Equal(1, DefaultValue.CompareObjects(new DefaultValue(shared), new DefaultValue(null)).GetValue());
		Assert.Equal(8, DefaultValue.CompareObjects(new DefaultValue(5), new DefaultValue(5)).GetValue());
	}

	[Fact]
	public void ConvertToIsCheckedAndTruncates()
	{
		DoubleValue value = new DoubleValue(3.9);
		// 3.9 truncates to 3 rather than rounding. 3e9 exceeds int.MaxValue and NaN has no integer
		// value, so both throw. With fromUnsigned true, both -1.0 and 200.0 fail for sbyte.
		Assert.Equal(3, value.ConvertTo(typeof(int), false));
		Assert.Equal(new IntPtr(3), value.ConvertTo(typeof(IntPtr), false));
		Assert.Equal(3.9, value.ConvertTo(typeof(double), false));
		Assert.Throws<OverflowException>(() => new DoubleValue(3e9).ConvertTo(typeof(int), false));
		Assert.Throws<OverflowException>(() => new DoubleValue(double.NaN).ConvertTo(typeof(long), false));
		Assert.Equal((sbyte)-1, new DoubleValue(-1.0).ConvertTo(typeof(sbyte), false));
		Assert.Throws<OverflowException>(() => new DoubleValue(-1.0).ConvertTo(typeof(sbyte), true));
		Assert.Throws<OverflowException>(() => new DoubleValue(200.0).ConvertTo(typeof(sbyte), true));
		Assert.Throws<ArgumentException>(() => value.ConvertTo(typeof(float), false));
	}

	[Fact]
	public void KindsNarrowAndWiden()
	{
		// 300 is 0x12C and its low byte 0x2C is 44. -1 sign-extends to 4294967295 as a uint and to
		// 65535 as a ushort. -3.9 truncates toward zero to -3.
		Assert.Equal((sbyte)44, new Int16Value(300).ToSByte());
		Assert.Equal(4294967295u, new Int16Value(-1).ToUInt32());
		Assert.Equal((ushort)65535, new Int16Value(-1).ToUInt16());
		Assert.Equal(-1, new UInt32Value(4294967295).ToInt32());
		Assert.Equal((short)-3, new DoubleValue(-3.9).ToInt16());
		Assert.True(new DoubleValue(double.NaN).ToBoolean());
	}

	[Fact]
	public void SetGetAndCloneValues()
	{
		Int16Value small = new Int16Value(1);
		// 40000 exceeds short.MaxValue (32767), and null is stored as 0. DoubleValue accepts only
		// a boxed double, so a boxed int throws InvalidCastException.
		Assert.Throws<OverflowException>(() => small.SetValue(40000));
		small.SetValue(null);
		Assert.Equal((short)0, small.GetValue());
		DoubleValue number = new DoubleValue(0.0);
		Assert.Throws<InvalidCastException>(() => number.SetValue(1));
		number.SetValue(2.5);
		Assert.Equal(2.5, number.GetValue());
		StringValue text = new StringValue(null);
		// Truthiness depends on null rather than content, so the empty string counts as true.
		Assert.False(text.ToBoolean());
		text.SetValue("");
		Assert.True(text.ToBoolean());
		// Changing number after the clone leaves the copy at 2.5. The string copy is a distinct
		// object that holds the same text.
		StackValue copy = number.Clone();
		number.SetValue(1.0);
		Assert.Equal(2.5, copy.GetValue());
		StackValue textCopy = text.Clone();
		Assert.NotSame(text, textCopy);
		Assert.Equal("", textCopy.GetValue());
	}

	[Fact]
	public void MarshalInfoWidensSmallKinds()
	{
		StackValue[] kinds = { new BoolValue(true), new CharValue('A'), new Int16Value(-2), new UInt16Value(65535), new ByteValue(200), new SByteValue(-1), new UInt32Value(7) };
		int[] widened = { 1, 65, -2, 65535, 200, -1, 7 };
		// Each kind widens to Int32Value: true becomes 1, 'A' becomes 65, ushort 65535 stays
		// positive and sbyte -1 stays -1. ulong.MaxValue becomes an Int64Value whose bits read as
		// -1.
		for (int i = 0; i < kinds.Length; i++)
		{
			Assert.Equal(widened[i], Assert.IsType<Int32Value>(kinds[i].GetMarshalInfo()).GetValue());
		}
		Assert.Equal(-1L, Assert.IsType<Int64Value>(new UInt64Value(ulong.MaxValue).GetMarshalInfo()).GetValue());
		DoubleValue number = new DoubleValue(1.0);
		Assert.Same(number, number.GetMarshalInfo());
		Assert.Equal(typeof(short), new Int16Value(1).GetNativeType());
		Assert.Equal(typeof(double), number.GetNativeType());
		Assert.Equal(TypeCode.Double, number.GetTypeCode());
		// TypedValue's code follows pointer size: UInt32 when IntPtr.Size is 4, UInt64 otherwise.
		Assert.Equal(IntPtr.Size == 4 ? TypeCode.UInt32 : TypeCode.UInt64, new TypedValue().GetTypeCode());
	}
}
