/*
 * Declares the Serie enumeration, whose members take consecutive values from zero.
 */
using System.Text.Json;

namespace VallaTo;

public enum Serie
{
    /// <summary>
    /// Zero, so an unset Serie equals Desconocida.
    /// </summary>
    Desconocida,
    NvGtx900, NvGtx1000, NvGtx1600, NvRtx, NvVieja,
    AmdPolaris, AmdRdna, AmdIntegrada,
    IntelIntegrada, IntelArc
}
