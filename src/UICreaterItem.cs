/// <summary>
/// The kinds of row the editor's item panel makes.
/// </summary>
public enum UICreaterItem
{
    InputField,
    Toggle,
    Dropdown
}
