using System.IO;

namespace CatiaAider.Shared.Caa;

/// <summary>Puts the CAA add-in assembly into a container folder of CATIA and takes it out again.</summary>
public interface ICaaAssemblyInjector
{
    /// <summary>Copies the assembly into the container folder; returns 0 and the container's name.</summary>
    (int Result, string ContainerName) Deploy(string containerFolder, string assemblyPath);

    void Remove(string containerName);
}

/// <summary>Makes CATIA find a deployed CAA container.</summary>
public interface ICatiaConfigurator
{
    bool BindCaaDevFunctionWithEnvVariable(string containerName);
}

public class CaaAssemblyInjector : ICaaAssemblyInjector
{
    public (int Result, string ContainerName) Deploy(string containerFolder, string assemblyPath)
    {
        if (!File.Exists(assemblyPath)) throw new FileNotFoundException("The CAA assembly is missing.", assemblyPath);
        Directory.CreateDirectory(containerFolder);
        File.Copy(assemblyPath, Path.Combine(containerFolder, Path.GetFileName(assemblyPath)), true);
        return (0, containerFolder);
    }

    public void Remove(string containerName)
    {
        if (!string.IsNullOrEmpty(containerName) && Directory.Exists(containerName)) Directory.Delete(containerName, true);
    }
}

/// <summary>Binds the container through a user environment variable that CATIA reads when it starts.</summary>
public class CatiaConfigurator : ICatiaConfigurator
{
    public const string ContainerVariable = "CATIAIDER_CAA_CONTAINER";

    public bool BindCaaDevFunctionWithEnvVariable(string containerName)
    {
        if (string.IsNullOrEmpty(containerName) || !Directory.Exists(containerName)) return false;
        Environment.SetEnvironmentVariable(ContainerVariable, containerName, EnvironmentVariableTarget.User);
        Environment.SetEnvironmentVariable(ContainerVariable, containerName);
        return true;
    }
}

/// <summary>The CAA add-in's view of an open part, product or drawing in the CATIA session.</summary>
public class CaaDocumentInfo(INFITF.Application application)
{
    public INFITF.Application Application { get; } = application;
}

public class CaaPartInfo(INFITF.Application application) : CaaDocumentInfo(application);

public class CaaProductInfo(INFITF.Application application) : CaaDocumentInfo(application);

public class CaaDrawingInfo(INFITF.Application application) : CaaDocumentInfo(application);
