/*
 * Local settings for the current user. Values kept under a key are read back as arrays and deleted
 * by key and database id. Whole class-typed state objects are saved and restored by type.
 * SettingsChanged carries a Type.
 */
using System;

namespace ClientExtensions.Contracts.Logic
{
	public interface ILocalSettingsLogic
	{
		event EventHandler<Type> SettingsChanged;

		T[] GetForCurrentUser<T>(string key);

		void AddOrUpdateForCurrentUser<T>(string key, T value);

		void DeleteForCurrentUser<T>(string key, int db_id);

		void SaveState<T>(T value) where T: class;

		/// <summary>
		/// The new() constraint lets an implementation build a default instance of T.
		/// </summary>
		T GetState<T>(Type value) where T : class, new();

		void SetUserId(int user_id);
	}
}
