// Stand-in for CLRSharp.VBox (L# IL interpreter): a boxed value returned by a method; BoxDefine gives the plain value.
namespace CLRSharp
{
    public class VBox
    {
        readonly object value;

        public VBox(object value)
        {
            this.value = value;
        }

        public object BoxDefine()
        {
            return value;
        }
    }
}
