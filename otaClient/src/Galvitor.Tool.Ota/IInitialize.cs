/*
 * Declares a contract for types that expose one parameterless Init method.
 */
namespace Galvitor.Tool.Ota
{
    interface IInitialize
    {
        void Init();
    }
}
