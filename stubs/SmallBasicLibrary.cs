// Replacement for Small Basic's library (Microsoft.SmallBasic.Library), which no registry serves:
// only the members that the program calls, written from how it calls them.
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Microsoft.SmallBasic.Library
{
	// A Small Basic value: a number, a text or an array; the default value is empty.
	public struct Primitive
	{
		private readonly string text;

		private Dictionary<string, Primitive> items;

		public Primitive(string text)
		{
			this.text = text;
			items = null;
		}

		public static implicit operator Primitive(string text)
		{
			return new Primitive(text);
		}

		public static implicit operator Primitive(double number)
		{
			return new Primitive(number.ToString(CultureInfo.InvariantCulture));
		}

		public Primitive this[Primitive index]
		{
			get
			{
				return items != null && items.TryGetValue(index.ToString(), out Primitive item) ? item : default;
			}
			set
			{
				(items ??= new Dictionary<string, Primitive>())[index.ToString()] = value;
			}
		}

		// Text that is not a number counts as 0.
		internal double Number
		{
			get
			{
				return IsNumber(out double number) ? number : 0;
			}
		}

		private bool IsNumber(out double number)
		{
			return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		}

		public static Primitive operator +(Primitive a, Primitive b)
		{
			return a.Number + b.Number;
		}

		public static Primitive operator -(Primitive a, Primitive b)
		{
			return a.Number - b.Number;
		}

		public static Primitive operator *(Primitive a, Primitive b)
		{
			return a.Number * b.Number;
		}

		public static Primitive operator /(Primitive a, Primitive b)
		{
			return a.Number / b.Number;
		}

		public static bool operator <(Primitive a, Primitive b)
		{
			return a.Number < b.Number;
		}

		public static bool operator >(Primitive a, Primitive b)
		{
			return a.Number > b.Number;
		}

		public static bool operator <=(Primitive a, Primitive b)
		{
			return a.Number <= b.Number;
		}

		public static bool operator >=(Primitive a, Primitive b)
		{
			return a.Number >= b.Number;
		}

		// Numbers compare by value, any other text as text: an empty value equals only an empty value.
		public static bool operator ==(Primitive a, Primitive b)
		{
			return a.IsNumber(out double x) && b.IsNumber(out double y) ? x == y : a.ToString() == b.ToString();
		}

		public static bool operator !=(Primitive a, Primitive b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return text ?? "";
		}
	}

	public static class Program
	{
		public static void Delay(Primitive milliseconds)
		{
			Thread.Sleep((int)milliseconds.Number);
		}
	}

	public static class TextWindow
	{
		// The program never shows the text window, so there is nothing to wait for.
		public static void PauseIfVisible()
		{
		}
	}
}

namespace Microsoft.SmallBasic.Library.Internal
{
	public static class SmallBasicApplication
	{
		// Nothing to set up or tear down here.
		public static void BeginProgram()
		{
		}

		public static void EndProgram()
		{
		}
	}
}
