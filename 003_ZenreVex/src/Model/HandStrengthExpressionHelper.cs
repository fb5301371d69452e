namespace ZenreVex.Model
{
    public static class HandStrengthExpressionHelper
    {
        /// <summary>
        /// Evaluates a filter expression whose cells are already replaced by True or False, with
        /// !, &&, || (or not, and, or) and parentheses.
        /// </summary>
        public static bool Evaluate(string expression)
        {
            return (bool)new NCalc.Expression(expression).Evaluate();
        }
    }
}
