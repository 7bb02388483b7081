/*
 * A script value held as both string and float, each computed on demand. SetStr and SetNum mark
 * the other forms stale, and GetStr, GetNum, IsNumerical and CalcAllInfo fill them in when read;
 * IsEqual uses numericality to choose a numeric or a string comparison.
 */
using System;
using System.Globalization;

namespace BrasaTor
{
	public class Value
	{
		public string m_str;
		public float m_num;
		public bool m_isnum;
		/// <summary>
		/// A false flag means the matching field is stale and is recomputed on the next read.
		/// </summary>
		public bool m_strok, m_numok, m_isnumok;

		private void Init()
		{
			m_num = 0.0f;
			m_str = "";
			m_strok = m_numok = m_isnumok = true;
		}

		/// <summary>
		/// Numerical means only digits with at most one period, e.g. "3.5" and "." pass while "-2",
		/// "1e3" and "1.2.3" fail; an empty string counts as numerical.
		/// </summary>
		private void CalcNumericality()
		{
			// note, make sure the stuff is good to go!
			if (!m_strok)
				CalcStrFromNum();

			m_isnumok = true;
  
			// empty string... not numerical, but numerically zero (false)
			if (m_str.Length == 0)
			{
				m_isnum = true;
				return;
			}  
    
			// normal case
			int periods = 0;

			for (int i = 0; i < m_str.Length; i++)
			{
				if (m_str[i] == '.')
				{
					periods++;
					if (periods > 1)
					{
						m_isnum = false;
						return;
					}
				}
				else if (Char.IsDigit(m_str, i) == false)
				{
					m_isnum = false;
					return;
				}
			}

			m_isnum = true;
		}

		private void CalcStrFromNum()
		{
			// The invariant culture writes "." as the decimal separator on any locale, matching
			// the parse below.
			m_str = m_num.ToString(CultureInfo.InvariantCulture);
			m_strok = true;
		}

		private void CalcNumFromStr()
		{
			try
			{
				// Unparsable text such as "abc" becomes 0 instead of throwing.
				m_num = Single.Parse(m_str, CultureInfo.InvariantCulture);
			}
			catch
			{
				m_num = 0.0f;
			}
			m_numok = true;
		}

		public Value()
		{
			Init();
		}

		public Value (string val)
		{
			Init();
			SetStr(val);
		}

		public Value (float num)
		{
			Init();
			SetNum(num);
		}

		/// <summary>
		/// Copies the stale flags too, so the copy recomputes exactly what the source would.
		/// </summary>
		public Value(Value v)
		{
			// default values
			m_str = v.m_str;
			m_strok = v.m_strok;
			
			m_num = v.m_num;
			m_isnumok = v.m_isnumok;
			m_isnum = v.m_isnum;
			m_numok = v.m_numok;
		}

		public void CalcAllInfo()
		{
		    if (!m_numok)		CalcNumFromStr();
		    if (!m_strok)		CalcStrFromNum();
		    if (!m_isnumok)	CalcNumericality();
		}

		public float GetNum()
		{
		    if (!m_numok)
				CalcNumFromStr();
		      
		    return m_num;
		}


		public string GetStr()
		{
		    if (!m_strok)
				CalcStrFromNum();
		    
		    return m_str;
		}

		public bool IsNumerical()
		{
		    if (!m_isnumok)
		       CalcNumericality();
		    
		    return m_isnum;
		}


		public void SetNum (float num)
		{
		    m_num = num;
		    m_isnum = true;
		    m_numok = true;
		    m_strok = false;
		    m_isnumok = true;
		}

		public void SetStr(string str)
		{
		    m_str = str;
		    m_numok = false;
		    m_strok = true;
		    m_isnumok = false;
		}

		/// <summary>
		/// Example: "10" and a SetNum(10) value are equal numerically; "abc" and "abc" are equal by
		/// characters; "2" and "two" fall to the string test and differ.
		/// </summary>
		public bool IsEqual (Value other)
		{
		    if (IsNumerical() && other.IsNumerical())
				return (GetNum() == other.GetNum());
		  
		    if (!m_strok)
				CalcStrFromNum();
			if (!other.m_strok)
				other.CalcStrFromNum();
  
			int a = m_str.Length, b = other.m_str.Length;

			if (a != b)
				return false;
  
			for (int i = 0; i < a; i++)
				if (m_str[i] != other.m_str[i])
					return false;
  
			return true;
		}
	}
}
