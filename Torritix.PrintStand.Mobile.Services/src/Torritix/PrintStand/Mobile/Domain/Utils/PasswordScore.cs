/*
 * Ranks password strength from Blank (0) up to VeryStrong (5), with higher values meaning
 * stronger.
 */
namespace Torritix.PrintStand.Mobile.Domain.Utils {
	public enum PasswordScore {
		Blank = 0,
		VeryWeak = 1,
		Weak = 2,
		Medium = 3,
		Strong = 4,
		VeryStrong = 5
	}
}
