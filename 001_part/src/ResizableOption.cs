/// <summary>
/// Option whose size follows its module; priced as any module data.
/// </summary>
public class ResizableOption : _ModuleData {
}
