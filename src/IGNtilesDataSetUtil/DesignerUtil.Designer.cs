#pragma warning disable 1591

namespace IGNtilesDataSetUtil {
    
    
    public class DesignerUtil {
        
        public static bool IsDesignTime() {
            System.Reflection.Assembly assembly = typeof(int).Assembly;
            if (assembly != null && assembly.FullName.ToUpper().EndsWith("B77A5C561934E089")) {
                return true;
            }
            return false;
        }
        
        public static bool IsRunTime() {
            System.Reflection.Assembly assembly = typeof(int).Assembly;
            if (assembly != null && assembly.FullName.ToUpper().EndsWith("969DB8053D3322AC")) {
                return true;
            }
            return false;
        }
        
        public DesignerUtil() {
        }
    }
}
#pragma warning restore 1591
