// Test helper: the browser's local storage, in memory, keeping values as JSON like Blazored does.
using System.Text.Json;
using Blazored.LocalStorage;

namespace SoldeLor.Client.Tests;

/// <summary>
/// Implements ILocalStorageService over a dictionary, with every method finishing at once through
/// an already-completed ValueTask.
/// </summary>
public class MemoryLocalStorage : ILocalStorageService
{
    /// <summary>
    /// Holds key to JSON text: SetItemAsync("authToken", "abc") stores "\"abc\"" with the quotes,
    /// and GetItemAsync deserializes it back, while the string variants store and return the text
    /// unchanged.
    /// </summary>
    public Dictionary<string, string> Items { get; } = new();

    /// <summary>
    /// The accessors ignore handlers, so Changing and Changed are never raised.
    /// </summary>
    public event EventHandler<ChangingEventArgs> Changing { add { } remove { } }
    public event EventHandler<ChangedEventArgs> Changed { add { } remove { } }

    public ValueTask ClearAsync(CancellationToken cancellationToken = default) { Items.Clear(); return default; }
    /// <summary>
    /// A missing key yields default(T) rather than an error.
    /// </summary>
    public ValueTask<T> GetItemAsync<T>(string key, CancellationToken cancellationToken = default) =>
        ValueTask.FromResult(Items.TryGetValue(key, out var json) ? JsonSerializer.Deserialize<T>(json) : default);
    public ValueTask<string> GetItemAsStringAsync(string key, CancellationToken cancellationToken = default) =>
        ValueTask.FromResult(Items.GetValueOrDefault(key));
    /// <summary>
    /// Order follows the dictionary's enumeration, and an index past the end yields null.
    /// </summary>
    public ValueTask<string> KeyAsync(int index, CancellationToken cancellationToken = default) => ValueTask.FromResult(Items.Keys.ElementAtOrDefault(index));
    /// <summary>
    /// ToList returns a snapshot, so later writes do not change a sequence that has already been
    /// handed out.
    /// </summary>
    public ValueTask<IEnumerable<string>> KeysAsync(CancellationToken cancellationToken = default) => ValueTask.FromResult<IEnumerable<string>>(Items.Keys.ToList());
    public ValueTask<bool> ContainKeyAsync(string key, CancellationToken cancellationToken = default) => ValueTask.FromResult(Items.ContainsKey(key));
    public ValueTask<int> LengthAsync(CancellationToken cancellationToken = default) => ValueTask.FromResult(Items.Count);
    public ValueTask RemoveItemAsync(string key, CancellationToken cancellationToken = default) { Items.Remove(key); return default; }
    public ValueTask RemoveItemsAsync(IEnumerable<string> keys, CancellationToken cancellationToken = default) { foreach (var key in keys) Items.Remove(key); return default; }
    public ValueTask SetItemAsync<T>(string key, T data, CancellationToken cancellationToken = default) { Items[key] = JsonSerializer.Serialize(data); return default; }
    public ValueTask SetItemAsStringAsync(string key, string data, CancellationToken cancellationToken = default) { Items[key] = data; return default; }
}
