/*
 * Enumerates download and upgrade outcomes, with none as the default zero value.
 */
namespace Galvitor.Tool.Ota
{
    public enum State
    {
        none,
        downSuccess,
        downFail,
        upgradeSuccess,
        upgradeFail
    }
}
