using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DriveAssistant_2_1_0.component.data.provider;
using Soukoku.ExpressionParser;
using System.Windows;

namespace DriveAssistant_2_1_0.component.data
{
    /// <summary>
    /// Holds a visibility rule written with AND, OR, BITAND and BITOR, rewritten to C-style
    /// operators, and lists its variable names for substitution at evaluation time.
    /// </summary>
    public class DataVisibilityCondition
    {
        private String condition;
        private List<string> variableList = new List<string>();

        public void setCondition(string condition)
        {
            // A null or empty rule is stored as given, so calculate falls back to its default.
            this.condition = condition;
            if (condition != null && condition != "")
            {
                // BITAND and BITOR must be replaced before AND and OR, otherwise "BITAND" would
                // become "BIT&&".
                condition = condition.Replace("BITAND", "&");
                condition = condition.Replace("BITOR", "|");
                condition = condition.Replace("AND", "&&");
                condition = condition.Replace("OR", "||");
                this.condition = condition;

                //split string to get singular elements in condition
                variableList.Clear();
                // Splitting on operator and bracket characters leaves only operands, e.g.
                // "TestIncHex < 65" gives "TestIncHex" and "65".
                String[] list = condition.Split(new char[] {' ', '(', ')', '=', '!','|','&','<','>'}, StringSplitOptions.RemoveEmptyEntries);
                foreach (String s in list)
                {
                    //find value not matching regex for number
                    //->its a variable in condition and needs to be saved for later evaluation
                    Regex numbers = new Regex(@"^[-+]?[0-9]*\.?[0-9]+$");
                    // Operands that are not plain decimal numbers are treated as variable names.
                    if (!numbers.IsMatch(s))
                    {
                        variableList.Add(s);
                    }
                }
            }
        }

        /* example iConditions
        "iCondition1": "TestIncHex < 65 AND TestIncHex > 60",
        "iCondition2": "TestBit0 BITAND (3 == 0) AND TestBit1 == 1",
        "iCondition3": "TestBit0 BITAND TestInc == 0"
        */

        public bool calculate(IDataProvider dataProvider, UIElement uielement)
        {
            // Uses the element's current visibility as the fallback, so it keeps its state when no
            // rule applies.
            return calculate(dataProvider, uielement.Visibility == Visibility.Visible);
        }

        public bool calculate(IDataProvider dataProvider, bool defaultvalue = true)
        {
            //if condition has been defined
            if (condition != null && condition != "" && dataProvider != null)
            {
                //generate evaluator
                Evaluator engine = new Evaluator(new EvaluationContext());
                //get present value of all variables and replace them in condition
                String currentCondition = condition;
                foreach (String var in variableList)
                {
                    // Each variable name is replaced by the provider's current value as text.
                    String value = dataProvider.getValue(var).ToString();
                    currentCondition = Regex.Replace(currentCondition, @"(?<![^ ()=!|&<>])" + Regex.Escape(var) + @"(?![^ ()=!|&<>])", m => value);
                }
                //evaluate the resulting condition
                ExpressionToken result = engine.Evaluate(currentCondition, false);
                //return result
                return result.IsTrue(result.Value);
            }
            //if no condition is set-> visible by default
            return defaultvalue;
        }
    }
}
