/*
 * Treats each immediate subfolder of a directory as a candidate package and keeps one PackageInfo
 * per package id. The dictionary is built at construction and can be refreshed by RescanPackages,
 * which merges a fresh scan into the current set and reports whether anything changed. This
 * repository exposes no deps context and no resolver.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using Microsoft.Extensions.DependencyModel;
using NuGet.Versioning;

namespace VL.Lang.Packages
{
    sealed class DirectoryPackageRepository : PackageRepository
    {
        ImmutableDictionary<string, PackageInfo> packages;

        public DirectoryPackageRepository(PackageProvider packageProvider, string directory) : base(packageProvider, directory)
        {
            packages = GetPackages();
        }

        public override ImmutableDictionary<string, PackageInfo> Packages => packages;

        internal override DependencyContext DependencyContext => null;

        internal override DependencyResolver Resolver => null;

        ImmutableDictionary<string, PackageInfo> GetPackages()
        {
            var builder = ImmutableDictionary.CreateBuilder<string, PackageInfo>();

            var directory = new DirectoryInfo(Directory);
            foreach (var subDirectory in directory.EnumerateDirectories())
            {
                if (PackageInfo.TryCreateFromPath(PackageProvider, subDirectory, out var package))
                {
                    // Multiple folders might refer to the same package - use the one with the highest version
                    if (!builder.TryGetValue(package.Id, out var existing) || package.IsSourcePackage || package.Version > existing.Version)
                        builder[package.Id] = package;
                }
            }

            return builder.ToImmutable();
        }

        /// <summary>
        /// Unlike the initial scan, an existing entry is replaced only by a higher version, or when
        /// an installed package gives way to a source package. A rescan that finds Foo 1.0 where
        /// 1.2 was kept therefore leaves 1.2 in place.
        /// </summary>
        internal bool RescanPackages()
        {
            var previous = packages;
            var current = GetPackages();

            foreach (var pair in current)
            {
                var id = pair.Key;
                var package = pair.Value;

                if (previous.TryGetValue(id, out var oldPackage))
                {
                    if (oldPackage.Version < package.Version || (oldPackage.IsInstalledPackage && package.IsSourcePackage))
                        previous = previous.SetItem(id, package);
                }
                else
                {
                    previous = previous.Add(id, package);
                }
            }

            // Ids no longer found by the new scan are dropped from the merged set.
            foreach (var key in previous.Keys.ToList())
            {
                if (!current.ContainsKey(key))
                    previous = previous.Remove(key);
            }

            // Each Add, SetItem or Remove above produces a new instance, so reference inequality
            // signals that something changed.
            var changed = !ReferenceEquals(previous, packages);
            packages = previous;
            return changed;
        }
    }
}
