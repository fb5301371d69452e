namespace ZenreVex.Model
{
    public static class HandStrengthExpressionHelper
    {
        // Evaluates a filter expression whose cells are already replaced by True or False, with
        // !, &&, || (or not, and, or) and parentheses.
        public static bool Evaluate(string expression)
        {
            return (bool)new NCalc.Expression(expression).Evaluate();
        }
    }
}
