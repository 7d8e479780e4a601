/*
 * Holds one fixed application version tag string for shared use.
 */
namespace Galtezo.Integration;

public static class IntegrationInfo
{
    public static readonly string versionTagOfApp = "GaltezoPlus";
}
