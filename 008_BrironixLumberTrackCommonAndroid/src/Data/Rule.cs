namespace Brironix.LumberTrack.Common.Android.Data
{
	/// <summary>
	/// A rule has a description, and some way to test if some string fails that rule.
	/// </summary>
	public struct Rule
	{
		/// <summary>
		/// The field to which this rule applies.
		/// </summary>
		private string m_strField;

		/// <summary>
		/// The name of this rule, for display when the rule fails.
		/// </summary>
		private string m_strDescription;

		/// <summary>
		/// Creates a new rule from a field and description.  Internal only.
		/// </summary>
		/// <param name="strField">Field name.</param>
		/// <param name="strDescription">Description.</param>
		internal Rule(string strField, string strDescription) 
		{
			// Instances with fields set are created only inside this assembly; default(Rule) has a
			// null field and description.
			m_strField = strField;
			m_strDescription = strDescription;
		}

		/// <summary>
		/// Gets the field associated with this rule.
		/// </summary>
		public string Field 
		{
			get
			{
				return m_strField;
			}
		}

		/// <summary>
		/// Gets the description given for this rule.
		/// </summary>
		public string Description 
		{
			get
			{
				return m_strDescription;
			}
		}
	}
}
