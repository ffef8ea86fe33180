/*
 * Describes which element should get initial focus as a kind plus an optional id, and the static
 * factories pass an id only for the automation-id and class-id kinds.
 */
namespace BabelGlobalInterface.Interface;

public enum AutoFocusKind
{
    None = 0,
    FirstEntry = 1,
    FirstFocusable = 2,
    ByAutomationId = 3,
    ByClassId = 4,

    // Other names callers use.
    FirstEditable = FirstEntry, ById = ByAutomationId,
}

/// <summary>
/// Record equality compares both Kind and Id, so two ByClassId requests with equal ids are equal.
/// </summary>
public sealed record AutoFocusRequest(AutoFocusKind Kind, string? Id = null)
{
    public static AutoFocusRequest None() => new(AutoFocusKind.None);
    public static AutoFocusRequest FirstEntry() => new(AutoFocusKind.FirstEntry);
    public static AutoFocusRequest FirstFocusable() => new(AutoFocusKind.FirstFocusable);
    public static AutoFocusRequest ByAutomationId(string id) => new(AutoFocusKind.ByAutomationId, id);
    public static AutoFocusRequest ByClassId(string id) => new(AutoFocusKind.ByClassId, id);
}
