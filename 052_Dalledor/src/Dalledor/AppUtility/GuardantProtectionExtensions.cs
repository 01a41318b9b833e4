/*
 * Whole-array shortcuts for the block-mode software AES methods of GuardantProtection. Each checks
 * its arguments for null, then transforms all of data, from offset 0 over data.Length bytes, in
 * blocks of blockSize. The key and the optional vector are passed through unchanged.
 */
namespace Dalledor.AppUtility;

public static class GuardantProtectionExtensions {
    public static void EncryptSoftBlockMode(this GuardantProtection guardantProtection, byte[] data,
                                            int blockSize, byte[] keyBuf,
                                            byte[] initializationVector = null) {
        // Checked explicitly because an extension method can be called on a null reference.
        Verify.Argument.IsNotNull(guardantProtection);
        Verify.Argument.IsNotNull(data);
        guardantProtection.EncryptSoftBlockMode(data, 0, data.Length, blockSize, keyBuf,
                                                initializationVector);
    }

    public static void DecryptSoftBlockMode(this GuardantProtection guardantProtection, byte[] data,
                                            int blockSize, byte[] keyBuf,
                                            byte[] initializationVector = null) {
        Verify.Argument.IsNotNull(guardantProtection);
        Verify.Argument.IsNotNull(data);
        guardantProtection.DecryptSoftBlockMode(data, 0, data.Length, blockSize, keyBuf,
                                                initializationVector);
    }
}
