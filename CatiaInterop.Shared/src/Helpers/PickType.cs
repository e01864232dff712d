namespace CatiaInterop.Shared.Helpers;

/// <summary>What the user is asked to pick (CatiaWorker.ReturnName).</summary>
public enum PickType
{
    Document
}
