/*
 * Shows DoubleValue addition, comparison and conversion, including the OverflowException thrown
 * for an out-of-range int conversion, then widens a char through GetMarshalInfo and prints its
 * type code and value.
 */
using System;
using static CallMarshaller;

internal static class Program
{
	private static void Main(string[] args)
	{
		DoubleValue left = new DoubleValue(7.5);
		StackValue right = new DoubleValue(2.25);
		Console.WriteLine("7.5 + 2.25 = " + DoubleValue.Add(left, right, false, true).ToDouble());
		Console.WriteLine("compare(7.5, 2.25) = " + DoubleValue.CompareNumbers(left, right, true).GetValue());
		Console.WriteLine("7.5 as int = " + left.ConvertTo(typeof(int), false));
		try
		{
			// 1e10 is above int.MaxValue (2147483647), so ConvertTo throws instead of returning a
			// value.
			new DoubleValue(1e10).ConvertTo(typeof(int), false);
		}
		catch (OverflowException e)
		{
			Console.WriteLine("1e10 as int: " + e.GetType().Name);
		}
		ConvertibleValue widened = new CharValue('A').GetMarshalInfo();
		Console.WriteLine("'A' marshals as " + widened.GetTypeCode() + " " + widened.GetValue());
	}
}
