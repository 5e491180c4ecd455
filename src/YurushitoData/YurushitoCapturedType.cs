/*
 * Capture states, numbered in rising order: unknown, met, captured.
 */
namespace YurushitoData {
	/// <summary>
	/// UnKnown is 0, so an unset field defaults to it.
	/// </summary>
	public enum YurushitoCapturedType {
		/// <summary>不明</summary>
		UnKnown = 0,

		/// <summary>遭遇</summary>
		Meeted = 1,

		/// <summary>捕獲</summary>
		Captured = 2,
	}
}
