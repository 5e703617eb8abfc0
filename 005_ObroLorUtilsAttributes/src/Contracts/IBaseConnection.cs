using System;
using System.Data;

namespace ObroLor.Utils.Contracts
{
	/// <summary>
	/// Connection used by the repositories; the class is chosen by the "connectionClass" setting.
	/// </summary>
	public interface IBaseConnection : IDisposable
	{
		void Open();
		void Close();
		void BeginTransaction();
		void CommitTransaction();
		void RollbackTransaction();
		decimal NextSequence(String sequenceName);
		Int32 ExecuteInsert(String query);
		Int32 ExecuteUpdate(String query);
		Int32 ExecuteDelete(String query);
		IDataReader ExecuteDataReader(String query);
	}
}
