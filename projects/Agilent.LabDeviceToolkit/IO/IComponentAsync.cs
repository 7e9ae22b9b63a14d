using System;

namespace Agilent.LabDeviceToolkit.IO
{
    /// <summary>
    /// Defines additional functionality to IComponent to operate asynchronously.
    /// </summary>
    public interface IComponentAsync
    {
        /// <summary>
        /// Begins an asynchronous request to Initialize method.
        /// </summary>
        /// <param name="callback">Called when the initialize operation completes.</param>
        /// <param name="state">User-provided object that distinguishes between separate asynchronous requests.</param>
        /// <param name="args">Arguments to be sent into the initialize operation.</param>
        /// <returns>Pending initialize operation status.</returns>
        IAsyncResult BeginInitialize(AsyncCallback callback, object state, params object[] args);

        /// <summary>
        /// Completes an asynchronous request to Initialize method.
        /// </summary>
        /// <param name="result">Represents the status of an asynchronous initialize operation.</param>
        void EndInitialize(IAsyncResult result);

        /// <summary>
        /// Begins an asynchronous request to Update method.
        /// </summary>
        /// <param name="callback">Called when the update operation completes.</param>
        /// <param name="args">Arguments to be sent into the Update operation.</param>
        /// <returns>Pending update operation status.</returns>
        IAsyncResult BeginUpdate(AsyncCallback callback, params object[] args);

        /// <summary>
        /// Completes an asynchronous request to update method.
        /// </summary>
        /// <param name="result">Represents the status of an asynchronous update operation.</param>
        void EndUpdate(IAsyncResult result);

        /// <summary>
        /// Begins an asynchronous request to Finalize method.
        /// </summary>
        /// <param name="callback">Called when the finalize operation completes.</param>
        /// <param name="state">User-provided object that distinguishes between separate asynchronous requests.</param>
        /// <param name="args">Arguments to be sent into the finalize operation.</param>
        /// <returns>Pending finalize operation status.</returns>
        IAsyncResult BeginFinalize(AsyncCallback callback, object state, params object[] args);

        /// <summary>
        /// Completes an asynchronous request to Finalize method.
        /// </summary>
        /// <param name="result">Represents the status of an asynchronous finalize operation.</param>
        void EndFinalize(IAsyncResult result);

        /// <summary>
        /// Begins an asynchronous reading request on the component.
        /// </summary>
        /// <param name="callback">Called when the reading operation completes.</param>
        /// <param name="state">User-provided object that distinguishes between separate asynchronous requests.</param>
        /// <param name="args">Arguments to be sent into the reading operation.</param>
        /// <returns>Reading operation status.</returns>
        IAsyncResult BeginRead(AsyncCallback callback, object state, params object[] args);

        /// <summary>
        /// Completes an asynchronous request to Read method.
        /// </summary>
        /// <param name="result">Represents the status of an asynchronous read operation. This must have been returned from a call to BeginRead.</param>
        string EndRead(IAsyncResult result);

        /// <summary>
        /// Begins an asynchronous writing request on the component.
        /// </summary>
        /// <param name="callback">Called when the writing operation completes.</param>
        /// <param name="state">User-provided object that distinguishes between separate asynchronous requests.</param>
        /// <param name="args">Arguments to be sent into the writing operation.</param>
        /// <returns>Writing operation status.</returns>
        IAsyncResult BeginWrite(AsyncCallback callback, object state, params object[] args);

        /// <summary>
        /// Completes an asynchronous request to Write method.
        /// </summary>
        /// <param name="result">Represents the status of an asynchronous write operation. This must have been returned from a call to BeginWrite.</param>
        void EndWrite(IAsyncResult result);
    }
}
