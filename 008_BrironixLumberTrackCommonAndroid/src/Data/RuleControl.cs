/*
 * Pairs a Rule, holding a field name and a description, with a Xamarin.Forms view. The view can be
 * replaced later, but the rule cannot.
 */
using Xamarin.Forms;

namespace Brironix.LumberTrack.Common.Android.Data
{
	/// <summary>
	/// Associate control to the field rule/description.
	/// </summary>
	public class RuleControl {

		private Rule m_Rule;
		private View m_Control;

		public Rule Rule { get { return m_Rule; }}
		public View Control { get { return m_Control; } set { m_Control = value; }}

		public RuleControl(Rule Rule, View Control) 
		{
			m_Rule = Rule;
			m_Control = Control;
		}

		/// <summary>
		/// Builds the Rule through its internal constructor.
		/// </summary>
		public RuleControl(string strField, string strDescription, View Control) 
		{
			m_Rule = new Rule(strField, strDescription);
			m_Control = Control;
		}
		
	}//End Class RuleControl
}
