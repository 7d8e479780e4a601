namespace TorriTec.Model.Santral
{
    public partial class SantralIntegrators
    {
    }
}
