namespace Zalmera
{
    /// <summary>
    /// What InputManager calls on the object it picked.
    /// </summary>
    public interface IPickable
    {
        void MouseDown();
        void MouseDrag();
        void MouseUp();
    }
}
