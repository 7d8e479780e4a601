namespace CalveTec.Model.Santral
{
    public partial class SantralIntegrators
    {
    }
}
