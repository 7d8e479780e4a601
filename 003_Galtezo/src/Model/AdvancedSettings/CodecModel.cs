/*
 * Plain data holder of five string properties describing one codec; it has no behaviour of its
 * own.
 */
namespace Galtezo.Model.AdvancedSettings
{
    public class CodecModel
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string BitrateRange { get; set; }
        public string Fidelity { get; set; }
        public string BestQuality { get; set; }
    }
}
