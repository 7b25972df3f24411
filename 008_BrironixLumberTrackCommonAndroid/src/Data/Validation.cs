/*
 * Offers static checks on text input and a per-form validator that tracks which rules are
 * currently broken. An instance holds an array of RuleMethod objects and a list of RuleControl
 * pairs. ValidateControl runs every rule for a field against an Entry's text, and Assert adds or
 * removes the rule's entry and recolors the control through UIScheme. FocusFirstInvalid and Clear
 * act on that broken-rule list, while ApplyRules checks a raw value and throws BrokenRuleException
 * on the first rule that fails.
 */
using System;
using System.Collections;
using Xamarin.Forms;
using Brironix.LumberTrack.Common.UI.Utils;

namespace Brironix.LumberTrack.Common.Android.Data
{
  public class Validation
  {
    // Addition to validate global characters.
    static string s_strInvalidCharacters = ",\n";
    // Addition to validate global characters for display list.
    public static string s_strInvalidCharactersForDisplay = "\",\", \"<newline>\"";

    /// <summary>
    /// Returns false if the text contains a comma or a newline; a null argument throws instead of
    /// returning.
    /// </summary>
    public static bool CheckValidCharacters(string strValue)
    {
      char[] lastrchars = (char[])s_strInvalidCharacters.ToCharArray();

      foreach (char lchr in lastrchars)
      {
        if (strValue.IndexOf(lchr) != -1)
          return false;
      }

      return true;
    }

    /// <summary>
    /// Zero counts as valid here, while IsIntegerGreaterZero is the variant that rejects it; any
    /// text that int.Parse rejects, such as "3.5", returns false.
    /// </summary>
    public static bool IsPositiveInteger(string strValue)
    {
      bool f = true;

      try
      {
        if ((int)int.Parse(strValue) < 0)
          f = false;

      }
      catch
      {
        f = false;
      }

            return f;
        }


        public static bool IsIntegerGreaterZero(string strValue)
        {
            bool f = true;

            try
            {
                if ((int)int.Parse(strValue) <= 0)
                    f = false;

            }
            catch
            {
                f = false;
            }

            return f;
        }

        public static bool IsNotBlank(string strValue)
    { return strValue.Trim().Length > 0; }

    /// <summary>
    /// Tries an integer first and falls back to float, so "2.5" passes through the float branch,
    /// "-0.5" fails there, and "abc" fails both.
    /// </summary>
    public static bool IsPositiveNumeric(string strValue)
    {
      bool f=true;

      try
      {
        if ((int)int.Parse(strValue)  < 0)
          f=false;

      }
      catch
      {
        try
        {
            if ((float)float.Parse(strValue) < 0)
                f = false;
        }
        catch
        {
            f = false;
        }
      }

      return f;
    }
    public static bool IsNumericGreaterThanZero(string strValue)
    {
        bool f = true;

        try
        {
            if ((Double)Double.Parse(strValue) <= 0)
                f = false;
        }
        catch
        {
            f = false;
        }
        return f;
    }
    public static bool IsNumeric(string strValue)
    {
        try
        {
            float output = float.Parse(strValue);
            return true;
        }
        catch
        { return false; }
    }

    /// <summary>
    /// Accepts whole numbers from 0 through 99999999, that is at most eight digits, so "123456789"
    /// is rejected.
    /// </summary>
    public static bool IsValidTagNumber(string strValue)
    {
      try
      {
        int number=int.Parse(strValue);

        if (number<0)
          return false;
        
        if (number>99999999)
          return false;

        return true;

      }
      catch
      {
        return false;
      }
    }

    #region <Controls>
    
    public RuleMethod[] Rules
    {
      set { m_aRuleMethods = value; }
    }


    RuleMethod[] m_aRuleMethods;
    ArrayList m_aBrokenRules;

    public ArrayList BrokenRules
    {
      get
      {
        return m_aBrokenRules;
      }
    }


    public Validation(RuleMethod[] RuleMethods)
    {
      m_aRuleMethods=RuleMethods;
      m_aBrokenRules = new ArrayList();
    }

	    public Validation()
	    {
            m_aBrokenRules = new ArrayList();
	    }
    /// <summary>
    /// Keeps at most one entry per rule. A valid result removes that rule's entry, and an invalid
    /// one adds it only if the rule is not already listed, so the first control recorded for the
    /// rule stays.
    /// </summary>
    public void Assert(Rule Rule, View Control, bool blnValid)
    {
      RuleControl lRuleControl = new RuleControl(Rule, Control);

      if (blnValid)
      {
        foreach (RuleControl lItem in m_aBrokenRules)
        {
          if (lItem.Rule.Equals(Rule))
          {
            m_aBrokenRules.Remove(lItem);
            break;
          }
        }
      }
      else
      {
        bool lblnFound=false;

        foreach (RuleControl lItem in m_aBrokenRules)
        {
          if (lItem.Rule.Equals(Rule))
          {
            lblnFound = true;
            break;
          }
        }

        if (!lblnFound)
          m_aBrokenRules.Add(lRuleControl);
      }

      // The flag handed to SetForeColor is true only when no broken rule still points at this
      // control, so a control stays marked while any of its rules fails.
      bool lblnInvalidControl = true;
      foreach (RuleControl lItem in m_aBrokenRules)
      {
        if (lItem.Control.Equals(Control))
        {
          lblnInvalidControl = false;
          break;
        }
      }

      UIScheme.SetForeColor(lblnInvalidControl, Control);
    }

    /// <summary>
    /// Needs rule methods from Rules or from the array constructor, since the parameterless
    /// constructor leaves the array unset.
    /// </summary>
    public void ApplyRules(string strField, string strValue)
    {
      foreach (RuleMethod lRuleMethod in m_aRuleMethods)
      {
        if (lRuleMethod.Rule.Field==strField)
        {
          if (!lRuleMethod.Valid(strValue))
          {
              throw new BrokenRuleException(lRuleMethod.Rule.Description);
          }
        }
      }
    }



    public bool ValidateControl(string strField, View Control)
    {
      bool lblnAllValid=true;

      foreach (RuleMethod lRuleMethod in m_aRuleMethods)
      {
        if (lRuleMethod.Rule.Field==strField)
        {
          // Controls other than Entry are validated against an empty string, and a null Entry text
          // is treated the same way.
          string lstrValue=String.Empty;

          // Validate differently depending on control type.
          if (Control is Entry)
          {
            lstrValue=((Entry)Control).Text ?? String.Empty;
          }

                    // Every rule for the field is run and asserted rather than stopping at the
                    // first failure, so all broken rules get recorded.
                    bool lblnValid = lRuleMethod.Valid(lstrValue);
          
          if (!lblnValid)
            lblnAllValid=lblnValid;

          Assert(lRuleMethod.Rule, Control, lblnValid);
        }
      }

      return lblnAllValid;
    }

    public void Clear()
    {
      m_aBrokenRules.Clear();
    }

    /// <summary>
    /// Focuses the first enabled control in the order its broken rule was recorded, skipping
    /// disabled controls.
    /// </summary>
    public void FocusFirstInvalid()
    {
      foreach (RuleControl lItem in m_aBrokenRules)
      {

        View loComponent = lItem.Control;
        if (loComponent.IsEnabled)
        {
          loComponent.Focus();
          return;
        }
      }
    }
    #endregion
    }
}
