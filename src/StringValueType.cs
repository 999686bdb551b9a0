/*
 * Says whether a string holds a literal value or an expression.
 */
using Sirenix.OdinInspector;

public enum StringValueType
{
    [LabelText("值")]
    Value,

    [LabelText("表达式")]
    Expression,
}
