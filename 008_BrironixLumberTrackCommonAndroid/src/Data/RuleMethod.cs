using System;

namespace Brironix.LumberTrack.Common.Android.Data
{
	/// <summary>
	/// Summary description for RuleMethod.
	/// </summary>
	public class RuleMethod
	{
		public enum Validate
		{
			Numeric,
			IntegerGreaterZero,
			PositiveInteger,
			TextWidth,
			RequiredField,
			PositiveNumeric,
			NumericGreaterZero,
			ValidCharacters,
			TransNumber
		}
		
		public delegate bool DelegateMethod(string strValue);

		private Rule m_Rule;
		/// <summary>
		/// Valid returns true when the value passes the rule.
		/// </summary>
		public DelegateMethod Valid;

		/// <summary>
		/// Gets the Rule object.
		/// </summary>
		public Rule Rule {get {return m_Rule;}}


		/// <summary>
		/// Provides a mapping and a function to call to validate a some field.
		/// </summary>
		/// <param name="strField">Field we are validating.</param>
		/// <param name="strDescription">Description of what is wrong if this rule fails.</param>
		/// <param name="Valid">Delegate method to a function which returns true or false to indicate
		/// whether this value fails some rule.  See defined Validation methods.</param>
		public RuleMethod(string strField, string strDescription, DelegateMethod Valid) 
		{
			m_Rule = new Rule(strField, strDescription);
			this.Valid = Valid;
		}

		/// <summary>
		/// Provides a mapping and a validator for a given field using the specified validator.
		/// </summary>
		/// <param name="strField">Field we are validating.</param>
		/// <param name="Val">Validator to apply to the field.</param>
		public RuleMethod(string strField, Validate Val) 
		{
			// An unlisted Validate value leaves both Rule and Valid unset, and Valid is then null.
			switch (Val) 
			{
				case Validate.Numeric:
					m_Rule = new Rule(strField, strField + " must be a number.");
					Valid = new DelegateMethod(Validation.IsNumeric);
					break;

				case Validate.IntegerGreaterZero:
					m_Rule = new Rule(strField, strField + " must be a number from 1 to " + int.MaxValue.ToString() + ".");
					Valid = new DelegateMethod(Validation.IsIntegerGreaterZero);
					break;

				case Validate.PositiveInteger:
					m_Rule = new Rule(strField, strField + " must be a number from 0 to " + int.MaxValue.ToString() + ".");
					Valid = new DelegateMethod(Validation.IsPositiveInteger);
					break;

				case Validate.TextWidth:
					// The width is read when the rule is built for the message, and read again on
					// every check.
					m_Rule = new Rule(strField, strField + " field width should not be more than " + Global.Fields.FieldWidth(strField).ToString() + " characters.");
					Valid = new DelegateMethod(IsTextWidthValid);
					break;

				case Validate.RequiredField:
					m_Rule = new Rule(strField, strField + " is a required field.");
					Valid = new DelegateMethod(Validation.IsNotBlank);
					break;
					
				case Validate.NumericGreaterZero:
					m_Rule = new Rule(strField, strField + " must be greater than zero.");
					Valid = new DelegateMethod(Validation.IsNumericGreaterThanZero);
					break;

				case Validate.PositiveNumeric:
					m_Rule = new Rule(strField, strField + " must be a positive numeric.");
					Valid = new DelegateMethod(Validation.IsPositiveNumeric);
					break;

				case Validate.ValidCharacters:
					m_Rule = new Rule(strField, strField + " cannot contain any of the characters " + Validation.s_strInvalidCharactersForDisplay);
					Valid = new DelegateMethod(Validation.CheckValidCharacters);
					break;

				case Validate.TransNumber:
					m_Rule = new Rule(
						strField, 
						strField + " must be a number from 0 to 99999999.");
					Valid = new DelegateMethod(Validation.IsValidTagNumber);
					break;
			}

		}

		/// <summary>
		/// Validates that a value does not exceed the max field width.
		/// </summary>
		/// <param name="strValue">Value to validate.</param>
		/// <returns></returns>
		private bool IsTextWidthValid(string strValue) 
		{
			// A null value throws NullReferenceException here.
			return (strValue.Length <= Global.Fields.FieldWidth(m_Rule.Field));
		}
	}//End RuleMethod
}
