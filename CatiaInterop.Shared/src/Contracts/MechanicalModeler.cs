namespace CatiaAider.Infrastrcture.Contracts.Catia;

using CatiaInterop.Shared.Base;

/// <summary>The object the user works in, by its CATIA type.</summary>
public static class MechanicalModeler
{
    /// <summary>The active part when T is a part, else the active document as T (null when it is none).</summary>
    public static T ActivateObject<T>() where T : class => CatiaAppManager.Part as T ?? CatiaAppManager.Acd as T;
}
