/*
 * Parameter with string type and value, plus a generic lookup from U to T.
 */
namespace Brironix.LumberTrack.Common.UI.Interfaces
{
    public interface IParameter
    {
        string ParameterType { get; set; }
        string ParameterValue { get; set; }

        T GetParameter<T, U>(U Parameter);
    }
}
