using System;

namespace CatiaAider.Modules.RePartNumberModule.Exceptions;

/// <summary>The file a document is to be saved as exists already.</summary>
public class AlreadyExistsException(string message) : Exception(message);

/// <summary>A product's reference document is not there.</summary>
public class ReferenceLostException(string message) : Exception(message);
