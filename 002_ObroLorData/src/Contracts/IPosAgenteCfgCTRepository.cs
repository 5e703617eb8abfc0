/*
 * Declares a single read of a PosAgenteCfgCTModel for a decimal agenteId.
 */
using ObroLor.Data.Models;

namespace ObroLor.Data.Contracts
{
    public interface IPosAgenteCfgCTRepository
    {
        PosAgenteCfgCTModel GetConfigAgente(decimal agenteId);
    }
}
