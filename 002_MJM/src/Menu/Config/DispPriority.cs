/*
 * Display order for config parts, from Mask at 0 through PageText at 6.
 */
namespace Menu.Config
{
	// 表示優先順位
	internal enum DispPriority {
		Mask = 0,
		Base,
		Button,
		Text,
		PageBase,
		PageButton,
		PageText,
	}
}
