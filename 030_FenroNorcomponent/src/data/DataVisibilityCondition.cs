/*
 * Evaluates a visibility condition against values from an IDataProvider. setCondition rewrites the
 * AND, OR, BITAND and BITOR words into C-style operators and collects each non-numeric token as a
 * variable name; calculate puts each variable's current value in place of its name and runs the
 * result through the Soukoku expression evaluator.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using FenroNor.component.data.provider;
using Soukoku.ExpressionParser;

namespace FenroNor.component.data
{
  public class DataVisibilityCondition
  {
	private string condition;

	public void setCondition(string condition)
	{
		this.condition = condition;

	  //split all expressions into tokens
		if(condition != null && condition != "")
	  {
		// replace operands
		  condition = Regex.Replace(condition, @"\bBITAND\b", "&");
		  condition = Regex.Replace(condition, @"\bBITOR\b", "|");
		  condition = Regex.Replace(condition, @"\bAND\b", "&&");
		  condition = Regex.Replace(condition, @"\bOR\b", "||");

		  this.condition = condition;

		  variableList.Clear();
		// For "A AND B = 1" the rewritten "A && B = 1" splits into A, B and 1, and only A and B
		// become variables.
		string[] tokens = condition.Split(new char[] {' ', '(', ')', '=', '!', '|', '&', '<', '>'},
												 System.StringSplitOptions.RemoveEmptyEntries);
		foreach(string s in tokens)
		{
		  Regex numberRegex = new Regex(@"^[-+]?[0-9]*\.?[0-9]+$");
		  if (!numberRegex.IsMatch(s))
		  {
			variableList.Add(s);
		  }
		}
	  }
	}

	public bool calculate(IDataProvider dataProvider, UIElement uielement)
	{
	  return calculate(dataProvider, uielement.Visibility == Visibility.Visible);
	}


	/// <summary>
	/// With no condition or no provider the default is returned unchanged; the UIElement overload
	/// uses the element's current visibility as that default.
	/// </summary>
	public bool calculate(IDataProvider dataProvider, bool defaultvalue = true)
	{
	  if (condition!= null && condition != "" && dataProvider != null)
	  {
		EvaluationContext context = new EvaluationContext();
		Soukoku.ExpressionParser.Evaluator eval = new Soukoku.ExpressionParser.Evaluator(context);
		string local_condition = condition;
		foreach (string s in variableList)
		{
		  // Only whole tokens are replaced, but a variable name inside an already inserted value is
		  // replaced too.
		  string value = dataProvider.getValue(s).ToString();
		  local_condition = Regex.Replace(local_condition,
			  @"(?<![^ ()=!|&<>])" + Regex.Escape(s) + @"(?![^ ()=!|&<>])", m => value);
		}

		var v = eval.Evaluate(local_condition, false);
		return v.IsTrue(v.Value);
	  }
	  return defaultvalue;
	}


	private List<string> variableList = new List<string>();
  }
}
