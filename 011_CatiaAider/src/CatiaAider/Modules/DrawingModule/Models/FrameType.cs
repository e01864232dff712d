namespace CatiaAider.Modules.DrawingModule.Models
{
   /// <summary>
   /// Members take implicit values 0 to 7; reordering changes their integers.
   /// </summary>
   public enum FrameType
    {
        A0,
        A1,
        A2,
        A3,
        A4,
        A4H,
        VWAssy,
        VWPart,
    }
}
